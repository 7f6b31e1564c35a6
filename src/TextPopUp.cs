/*
 * Animated text popup. ShowPopup sets the text, then over Duration moves it up by UpDistance,
 * punches its scale and fades it out, destroying the object when the fade ends.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TextPopUp : MonoBehaviour
{
    [System.Serializable]
    public class Settings
    {
        public float UpDistance = 0.5f;
        public float PunchScale = 0.5f;
        public float Duration   = 1f;
    }

    private TextMeshProUGUI textField;

    [SerializeField]
    private Settings settings = default;

    public void ShowPopup(string text)
    {
        textField.text = text;
        var position = transform.localPosition;
        position.y += settings.UpDistance;
        GetComponent<RectTransform>().DOLocalMove(position, settings.Duration);
        textField.DOFade(0f, settings.Duration).OnComplete(() => Destroy(gameObject));
        textField.transform.DOPunchScale(Vector3.one * settings.PunchScale, settings.Duration, 10, 1);
    }

    public void ShowPopup(string text, Color color)
    {
        // The color is set before the fade starts, so the fade runs from this color's alpha.
        textField.color = color;
        ShowPopup(text);
    }

    /// <summary>
    /// Caches the text component that ShowPopup needs. Instantiate runs Awake on an active object
    /// before it returns, so spawners can call ShowPopup straight away.
    /// </summary>
    private void Awake()
    {
        textField = GetComponent<TextMeshProUGUI>();
    }
}
