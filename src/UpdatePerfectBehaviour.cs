/*
 * Each frame, this component turns the downward movement since the last frame into a change to
 * PerfectManager's meter. While input is held, the meter grows by the fall distance divided by the
 * perfect distance. When input is released, the meter drains unless the manager reports ready.
 * Start records the spawn position, and OnGameAwake resets the last-position baseline to it. On
 * reaching the finish, a computed amount is added to LevelManager's progress.
 */
using UnityEngine;
using UnityEngine.Events;
using Belnolio.Panels;

public class UpdatePerfectBehaviour : MonoBehaviour
{
    private float perfectDistance => PerfectManager.Instance.GetPerfectDistance();

    private InputPanel inputPanel;
    private Vector3 startingPosition;
    private Vector3 previousAddedProgressPosition;
    private bool hasInputStarted;

    private void Awake()
    {
        inputPanel = PanelManager.GetPanel<InputPanel>();
    }

    private void Start()
    {
        startingPosition = transform.position;
    }

    private void OnEnable()
    {
        GameManager.Instance.OnGameAwake.AddListener(OnGameAwake);
        StackFallManager.Instance.OnFinishReached.AddListener(OnFinishReach);

        if (inputPanel != null)
        {
            inputPanel.OnInputEnd.AddListener(OnInputEnd);
            inputPanel.OnInputStart.AddListener(OnInputStart);
        }
    }

    private void OnDisable()
    {
        GameManager.Instance?.OnGameAwake.RemoveListener(OnGameAwake);
        StackFallManager.Instance?.OnFinishReached.RemoveListener(OnFinishReach);

        if (inputPanel != null)
        {
            inputPanel.OnInputEnd.RemoveListener(OnInputEnd);
            inputPanel.OnInputStart.RemoveListener(OnInputStart);
        }
    }

    void OnInputStart(Vector2 position)
    {
        hasInputStarted = true;
    }

    void OnInputEnd(Vector2 position)
    {
        hasInputStarted = false;
    }

    void OnFinishReach(Vector3 position)
    {
        // Subtracting the negated y cancels the sign. Example: with RequiredProgress 50 and a
        // previous y of -40, the result is 50 - 40 + 1 = 11.
        float distance = LevelManager.Instance.CurrentLevelProgressRequirement.RequiredProgress - -previousAddedProgressPosition.y + 1f;

        LevelManager.Instance.AddProgress(distance);
    }

    private void OnGameAwake()
    {
        previousAddedProgressPosition = startingPosition;
    }

    private void Update()
    {
        UpdatePerfect();
    }
    void UpdatePerfect()
    {
        Vector3 currentPosition = transform.position;
        // Positive when moving down. Example: y going from 5 to 4.5 gives 0.5.
        float distance = -(currentPosition.y - previousAddedProgressPosition.y);

        float addedPerfect = 0;
        if (hasInputStarted)
            addedPerfect = distance / perfectDistance;
        else if (!PerfectManager.Instance.IsReady())
            addedPerfect = -Time.deltaTime / 6;
        PerfectManager.Instance.UpdatePerfect(addedPerfect);

        // The baseline moves every frame, held or not, so a fall made while released is never
        // credited later.
        previousAddedProgressPosition = currentPosition;
    }
}
