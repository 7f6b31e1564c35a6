/*
 * Shows level progress on a UI Slider. Setting Fill clamps the value to 0..1 and copies it into
 * the slider.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class FillProgressSlider : ProgressSlider
{
    [SerializeField]
    private Slider slider = default;
    [SerializeField, Range(0f, 1f)]
    private float fill = 0.75f;

    public float Fill
    {
        get { return fill; }
        set
        {
            fill = Mathf.Clamp01(value);
            slider.value = fill;
        }
    }
}
