/*
 * Computes how many tunnels a piece of level at a given depth should have. A level-seeded random
 * count, capped by interpolating between the start and end counts, is scaled by DifficultyCurve
 * sampled at the depth's fraction of the level's required progress. The result is then raised to a
 * floor that grows with the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyManager : Singleton<DifficultyManager>
{
    public int StartNumberOfTunnels;
    public int EndNumberOfNumberOfTunnels;
    public int LevelWhenDifficultyStopsIncreasing;
    public AnimationCurve[] Curves;
    public AnimationCurve CurrentCurve;

    public AnimationCurve DifficultyCurve
    {
        get
        {
            // Curves cycle by level, e.g. level 7 with three curves uses index 1, so Curves must
            // not be empty.
            CurrentCurve = Curves[Singleton<LevelManager>.Instance.Level % Curves.Length];

            return Curves[Singleton<LevelManager>.Instance.Level % Curves.Length];
        }
    }

    public int GetCurrentNumberOfTunnels(float positionY)
    {
        var numberOfTunnels = (int)Mathf.Lerp(StartNumberOfTunnels,
                                              EndNumberOfNumberOfTunnels,
                                             (float)Singleton<LevelManager>.Instance.Level / LevelWhenDifficultyStopsIncreasing);
        // Seeding with the level makes the random base count the same for every call within one
        // level.
        var random = new System.Random(Singleton<LevelManager>.Instance.Level);
        var val = random.Next();
        numberOfTunnels = val % numberOfTunnels + 1;

        var positionAt = positionY / Singleton<LevelManager>.Instance.CurrentLevelProgressRequirement.RequiredProgress;
        var currentDifficultyTarget = DifficultyCurve.Evaluate(positionAt);
        var currentDifficultyTargetNormalized = Mathf.Clamp01(currentDifficultyTarget);

        numberOfTunnels = (int)(numberOfTunnels * currentDifficultyTargetNormalized);

        var min = Singleton<LevelManager>.Instance.Level / 2;
        var max = Mathf.Clamp((int)(6 + 6f * currentDifficultyTarget), 0, 6);
        min = Mathf.Clamp(min, 1, max + 1);
        // When min is above the scaled count, Clamp returns min: level 4 with base 2 and curve
        // value 0.5 scales to 1, and min 2 then lifts it to 2.
        numberOfTunnels = Mathf.Clamp(numberOfTunnels, min, numberOfTunnels);

        return numberOfTunnels;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
