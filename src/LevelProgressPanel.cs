/*
 * Shows level progress through one of two sliders, chosen by progressSliderType. Awake activates
 * only the chosen slider. While the panel is enabled, every LevelManager progress change refills
 * it with the current progress divided by the level's required progress. The public methods pass
 * level reset and level navigation on to LevelManager.
 */
using Belnolio.Panels;
using UnityEngine;

public class LevelProgressPanel : WooPanel
{
    [SerializeField]
    private ProgressSliderType progressSliderType = default;

    [SerializeField]
    private StageProgressSlider stageProgressSlider = default;

    [SerializeField]
    private FillProgressSlider fillProgressSlider = default;

    public void ResetLevel()
    {
        // Subtracts a very large amount from progress before asking LevelManager to reset it for
        // the level.
        Singleton<LevelManager>.Instance.AddProgress(-1e10f);
        Singleton<LevelManager>.Instance.ResetProgressByLevel();
    }

    public void GoToNextLevel()
    {
        Singleton<LevelManager>.Instance.GoToNextLevel();
    }

    public void GoToPreviousLevel()
    {
        Singleton<LevelManager>.Instance.GoToPreviousLevel();
    }

    public void Fill(float value)
    {
        // Both sliders clamp the value to 0..1 on assignment.
        switch (progressSliderType)
        {
            case ProgressSliderType.Stage:
                stageProgressSlider.Fill = value;
                break;
            case ProgressSliderType.Fill:
                fillProgressSlider.Fill = value;
                break;
        }
    }

    private void FillFromLevelManager()
    {
        // Example: progress 3 against a requirement of 6 fills 0.5.
        Fill(Singleton<LevelManager>.Instance.GetCurrentProgress() / Singleton<LevelManager>.Instance.CurrentLevelProgressRequirement.RequiredProgress);
    }

    protected override void Awake()
    {
        switch (progressSliderType)
        {
            case ProgressSliderType.Stage:
                stageProgressSlider.gameObject.SetActive(true);
                fillProgressSlider.gameObject.SetActive(false);
                break;
            case ProgressSliderType.Fill:
                stageProgressSlider.gameObject.SetActive(false);
                fillProgressSlider.gameObject.SetActive(true);
                break;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        Singleton<LevelManager>.Instance.OnProgressChange.AddListener(FillFromLevelManager);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Skips unsubscribing when no LevelManager instance is available.
        if (Singleton<LevelManager>.Instance != null)
        {
            Singleton<LevelManager>.Instance.OnProgressChange.RemoveListener(FillFromLevelManager);
        }
    }

    public enum ProgressSliderType
    {
        Stage,
        Fill
    }
}
