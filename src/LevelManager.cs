using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The level (from 1, kept between runs), the progress required to pass it and the progress made.
/// Each level takes its requirement from the list; the last one repeats.
/// </summary>
public class LevelManager : Singleton<LevelManager>
{
    private const string LevelPrefName = "Level";

    public List<LevelProgressRequirement> ProgressRequirements = new List<LevelProgressRequirement>();

    public UnityEvent OnProgressChange = new UnityEvent();
    public UnityEvent OnLevelChange = new UnityEvent();

    private float currentProgress;

    public int Level
    {
        get { return PlayerPrefs.GetInt(LevelPrefName, 1); }
        private set { PlayerPrefs.SetInt(LevelPrefName, value); }
    }

    public LevelProgressRequirement CurrentLevelProgressRequirement
    {
        get { return ProgressRequirements[Mathf.Min(Level, ProgressRequirements.Count) - 1]; }
    }

    public float GetCurrentProgress()
    {
        return currentProgress;
    }

    public void AddProgress(float delta)
    {
        currentProgress += delta;
        OnProgressChange.Invoke();
    }

    public void ResetProgressByLevel()
    {
        currentProgress = 0f;
        OnLevelChange.Invoke();
        OnProgressChange.Invoke();
    }

    public void GoToNextLevel()
    {
        Level++;
        ResetProgressByLevel();
    }

    public void GoToPreviousLevel()
    {
        Level = Mathf.Max(Level - 1, 1);
        ResetProgressByLevel();
    }
}
