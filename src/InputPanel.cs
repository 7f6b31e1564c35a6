/*
 * Turns pointer presses on the panel into tap, drag and swipe events measured in inches.
 * OnPointerDown records the start point and turns tracking on. PanelUpdate then reports movement
 * and checks for a swipe, and OnPointerUp stops tracking and fires a tap only if no swipe was seen
 * during that press. Touch wins over the mouse, and the same finger is followed while it stays
 * down.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Belnolio.Panels;
using UnityEngine.Events;

public class InputEvent : UnityEvent<Vector2> { }

public class InputPanel : WooPanel
{
    public InputEvent OnTap = new InputEvent();
    public InputEvent OnInputMovePosition = new InputEvent();
    public InputEvent OnInputMove = new InputEvent();
    public InputEvent OnInputStart = new InputEvent();
    public InputEvent OnInputEnd = new InputEvent();

    public UnityEvent OnSwipeLeft = new UnityEvent();
    public UnityEvent OnSwipeRight = new UnityEvent();
    public UnityEvent OnSwipeUp = new UnityEvent();
    public UnityEvent OnSwipeDown = new UnityEvent();

    Vector2 startingInputPosition;
    Vector2 previousInputPosition;
    bool isInputActive;
    bool isSwipeDetected;
    private int previousFingerId = -1;

    /// <summary>
    /// Swipe threshold in inches along one axis; at 400 dpi this is 40 pixels.
    /// </summary>
    const float SWIPE_DISTANCE = 0.1f;

    /// <summary>
    /// Does nothing between presses. inputMove is the change since the previous call, or since the
    /// press for the first call.
    /// </summary>
    public void PanelUpdate()
    {
        if (!isInputActive)
        {
            return;
        }

        var inputPosition = GetCurrentInputWorldPosition();
        var inputMove = inputPosition - previousInputPosition;
        previousInputPosition = inputPosition;

        OnInputMove.Invoke(inputMove);
        OnInputMovePosition.Invoke(inputPosition);

        CheckForSwipes();
    }

    private void CheckForSwipes()
    {
        // Once a swipe has fired, later movement in this press raises no more swipes.
        if (isSwipeDetected)
        {
            return;
        }

        // Axes are checked independently, so a diagonal move past the threshold on both axes fires
        // two events in one call, for example right and up.
        if (previousInputPosition.x - startingInputPosition.x > SWIPE_DISTANCE)
        {
            isSwipeDetected = true;
            OnSwipeRight.Invoke();
        }

        if (previousInputPosition.x - startingInputPosition.x < -SWIPE_DISTANCE)
        {
            isSwipeDetected = true;
            OnSwipeLeft.Invoke();
        }

        if (previousInputPosition.y - startingInputPosition.y > SWIPE_DISTANCE)
        {
            isSwipeDetected = true;
            OnSwipeUp.Invoke();
        }

        if (previousInputPosition.y - startingInputPosition.y < -SWIPE_DISTANCE)
        {
            isSwipeDetected = true;
            OnSwipeDown.Invoke();
        }
    }

    private Vector2 GetCurrentInputScreenPosition()
    {
        var inputPosition = Input.mousePosition;

        // Without touches the mouse position is used, and its z is dropped when it is returned as
        // a Vector2.
        if (Input.touchCount > 0)
        {
            // previousFingerId starts at -1, which matches no finger, so the first call takes the
            // first touch.
            bool isSameFingerPressed = Input.touches.Any(el => el.fingerId == previousFingerId);

            Touch selectedTouch = Input.touches[0];

            // Keep the same finger while it is pressed;
            // otherwise take the first.
            if (isSameFingerPressed)
            {
                selectedTouch = Input.touches.First(el => el.fingerId == previousFingerId);
            }
            inputPosition = selectedTouch.position;
            previousFingerId = selectedTouch.fingerId;
        }

        return inputPosition;
    }

    private Vector2 GetCurrentInputWorldPosition()
    {
        var inputPosition = GetCurrentInputScreenPosition();
        // Dividing pixels by dots per inch gives inches, so thresholds keep the same physical size
        // across screens.
        return inputPosition / Screen.dpi;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        var inputPosition = GetCurrentInputWorldPosition();
        OnInputStart.Invoke(inputPosition);

        // Start and previous point get the same value, so the first PanelUpdate measures movement
        // from the press point.
        previousInputPosition = GetCurrentInputWorldPosition();
        startingInputPosition = previousInputPosition;
        isInputActive = true;
        isSwipeDetected = false;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        // Cleared first, so PanelUpdate stops sending move events after release.
        isInputActive = false;

        var inputPosition = GetCurrentInputWorldPosition();
        OnInputEnd.Invoke(inputPosition);

        if (!isSwipeDetected)
        {
            OnTap.Invoke(inputPosition);
        }
    }
}
