/*
 * Keeps the meter clamped to 0–1 and flips IsPerfect only at the ends. Reaching 1 raises
 * OnPerfectStart and a score popup, and reaching 0 raises OnPerfectEnd. Every update also
 * refreshes PerfectPanel.
 */
using Belnolio.Panels;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The perfect meter, from 0 to 1. Filling it starts perfect; emptying it ends perfect.
/// </summary>
public class PerfectManager : Singleton<PerfectManager>
{
    public float PerfectDistance = 10f;

    public UnityEvent OnPerfectStart = new UnityEvent();
    public UnityEvent OnPerfectEnd = new UnityEvent();

    public bool IsPerfect { get; private set; }

    private float perfect;

    public float GetPerfectDistance()
    {
        return PerfectDistance;
    }

    public bool IsReady()
    {
        return perfect <= 0f;
    }

    public void UpdatePerfect(float added)
    {
        // With the meter at 0.9, adding 0.3 clamps to 1; values in between change neither state.
        perfect = Mathf.Clamp01(perfect + added);

        if (!IsPerfect && perfect >= 1f)
        {
            IsPerfect = true;
            OnPerfectStart.Invoke();
            PanelManager.GetPanel<ScorePanel>().ShowTextPopUpPerfect();
        }
        else if (IsPerfect && perfect <= 0f)
        {
            IsPerfect = false;
            OnPerfectEnd.Invoke();
        }

        PanelManager.GetPanel<PerfectPanel>().UpdatePerfect(perfect);
    }
}
