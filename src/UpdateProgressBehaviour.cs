/*
 * Each frame, this component adds the downward movement since the last frame to LevelManager's
 * progress. It skips any frame where the addition would leave total progress at or below zero.
 * Start and OnGameAwake set the baseline position, and reaching the finish adds a computed top-up.
 */
using UnityEngine;
using UnityEngine.Events;
using Belnolio.Panels;

public class UpdateProgressBehaviour : MonoBehaviour
{
   

    private Vector3 startingPosition;
    private Vector3 previousAddedProgressPosition;

    private void Start()
    {
        startingPosition = transform.position;
    }

    private void OnEnable()
    {
        GameManager.Instance.OnGameAwake.AddListener(OnGameAwake);

        StackFallManager.Instance.OnFinishReached.AddListener(OnFinishReach);
    }

    private void OnDisable()
    {
        GameManager.Instance?.OnGameAwake.RemoveListener(OnGameAwake);
        StackFallManager.Instance?.OnFinishReached.RemoveListener(OnFinishReach);
    }

    void OnFinishReach(Vector3 position)
    {
        // Example: with RequiredProgress 50 and a previous y of -40, the top-up is 50 - 40 + 1 =
        // 11.
        float distance = LevelManager.Instance.CurrentLevelProgressRequirement.RequiredProgress - -previousAddedProgressPosition.y + 1f;

        LevelManager.Instance.AddProgress(distance);
    }

    private void OnGameAwake()
    {
        previousAddedProgressPosition = startingPosition;
    }

    private void Update()
    {
        UpdateProgress();
    }

    void UpdateProgress()
    {
        Vector3 currentPosition = transform.position;
        float distance = -(currentPosition.y - previousAddedProgressPosition.y);

        // Example: with progress 0, moving up 0.3 gives -0.3, which is skipped; with progress 2,
        // the same move brings progress down to 1.7.
        if (distance + LevelManager.Instance.GetCurrentProgress() > 0)
            LevelManager.Instance.AddProgress(distance);
        
        previousAddedProgressPosition = currentPosition;
    }
}
