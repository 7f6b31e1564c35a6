/*
 * Shows progress as a row of indicator images, one per unit of the level's required progress.
 * Initialize rebuilds the row and dims every indicator. Setting Fill clamps it, brightens the
 * leading share of indicators and dims the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public sealed class StageProgressSlider : ProgressSlider
{
    [SerializeField]
    private Transform indicatorsContainer = default;
    [SerializeField]
    private Image indicatorPrefab = default;

    List<Image> indicators = new List<Image>(8);

    [SerializeField, Range(0, 255)]
    private int indicatorAlhpaMin = 128;
    [SerializeField, Range(0, 255)]
    private int indicatorAlhpaMax = 192;

    [SerializeField, Range(0, 1)]
    private float fill = 0.75f;

    private void SetIndicatorAlpha(int index, float alpha)
    {
        var indicatorColor = indicators[index].color;
        indicatorColor.a = alpha;
        indicators[index].color = indicatorColor;
    }

    public void CorrectFilling()
    {
        // The product is truncated. With 5 indicators and fill 0.75, 3.75 becomes 3, so 3 use the
        // max alpha 192/255 and 2 use the min alpha 128/255.
        var fillUntilIndex = (int)(indicators.Count * fill);

        for (int i = 0; i < fillUntilIndex; i++)
        {
            SetIndicatorAlpha(i, indicatorAlhpaMax / 255.0f);
        }

        for (int i = fillUntilIndex; i < indicators.Count; i++)
        {
            SetIndicatorAlpha(i, indicatorAlhpaMin / 255.0f);
        }
    }

    public float Fill
    {
        get { return fill; }
        set
        {
            fill = Mathf.Clamp01(value);
            CorrectFilling();
        }
    }

    public override void Initialize()
    {
        base.Initialize();

        // Destroys every existing indicator before the list is refilled.
        for (int i = indicatorsContainer.childCount - 1; i >= 0; i--)
        {
            Destroy(indicatorsContainer.GetChild(i).gameObject);
        }

        indicators.Clear();

        // RequiredProgress is truncated, so 5.7 gives 5 indicators.
        for (int i = 0, indicatorsCount = (int)Singleton<LevelManager>.Instance.CurrentLevelProgressRequirement.RequiredProgress; i < indicatorsCount; i++)
        {
            indicators.Add(Instantiate(indicatorPrefab, indicatorsContainer));
        }

        // All indicators start dim; the next Fill assignment brightens the filled share.
        for (int i = 0; i < indicators.Count; i++)
        {
            SetIndicatorAlpha(i, indicatorAlhpaMin / 255.0f);
        }
    }
}
