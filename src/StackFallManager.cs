using System.Collections.Generic;
using Belnolio.Panels;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The game loop. Builds the level's tower under TowerRoot, one holder a step from the top down to
/// the finish, and rebuilds it whenever the level changes. Holding the screen while running drops
/// the ball at a fixed speed and lets it smash; released, it falls under gravity and bounces on the
/// jump triggers. Broken segments score, a death waits for a touch to retry the level, the finish
/// opens the level passed panels.
/// </summary>
public class StackFallManager : Singleton<StackFallManager>
{
    public Transform TowerRoot;
    public GameObject HolderPrefab;
    public GameObject FinishPrefab;
    public Transform Ball;
    public float StepHeight = 1f;
    public float FallSpeed = 10f;
    public float Gravity = 30f;
    public float BounceSpeed = 9f;

    public List<SegmentBehaviour> Segments = new List<SegmentBehaviour>();
    public bool IsDead;

    public UnityEvent<Vector3> OnSegmentBroke = new UnityEvent<Vector3>();
    public UnityEvent<Vector3> OnFinishReached = new UnityEvent<Vector3>();
    public UnityEvent<Vector3> OnDie = new UnityEvent<Vector3>();

    // The same point below the ball that SegmentBreakerBehaviour tests.
    private Vector3 jumpCheckOffset = new Vector3(0, -1.3f, 0);
    private float jumpCheckRadius = 0.1f;

    private InputPanel inputPanel;
    private SegmentBreakerBehaviour segmentBreaker;
    private Vector3 ballStartingPosition;
    private float ballVelocity;
    private bool isHolding;
    private bool isLevelComplete;
    private int segmentsBrokenSinceInputStart;

    private void Awake()
    {
        inputPanel = PanelManager.GetPanel<InputPanel>();
        segmentBreaker = Ball.GetComponent<SegmentBreakerBehaviour>();
        ballStartingPosition = Ball.position;
    }

    private void OnEnable()
    {
        Singleton<LevelManager>.Instance.OnLevelChange.AddListener(BuildLevel);
        inputPanel.OnInputStart.AddListener(OnInputStart);
        inputPanel.OnInputEnd.AddListener(OnInputEnd);
    }

    private void OnDisable()
    {
        if (Singleton<LevelManager>.Instance != null)
        {
            Singleton<LevelManager>.Instance.OnLevelChange.RemoveListener(BuildLevel);
        }

        inputPanel.OnInputStart.RemoveListener(OnInputStart);
        inputPanel.OnInputEnd.RemoveListener(OnInputEnd);
    }

    private void Start()
    {
        Singleton<LevelManager>.Instance.ResetProgressByLevel();
    }

    /// <summary>
    /// The old holders are switched off at once, so nothing of them is hit before they are gone at
    /// the end of the frame. The finish stays the last child, so the first new holder finds no
    /// segment before it.
    /// </summary>
    private void BuildLevel()
    {
        for (int i = TowerRoot.childCount - 1; i >= 0; i--)
        {
            TowerRoot.GetChild(i).gameObject.SetActive(false);
            Destroy(TowerRoot.GetChild(i).gameObject);
        }

        foreach (CentreCylinderBehaviour cylinder in FindObjectsOfType<CentreCylinderBehaviour>())
        {
            Destroy(cylinder.gameObject);
        }

        Segments.Clear();

        float requiredProgress = Singleton<LevelManager>.Instance.CurrentLevelProgressRequirement.RequiredProgress;
        for (float y = 0; y > -requiredProgress; y -= StepHeight)
        {
            Instantiate(HolderPrefab, TowerRoot).transform.localPosition = new Vector3(0, y, 0);
        }

        Instantiate(FinishPrefab, TowerRoot).transform.localPosition = new Vector3(0, -requiredProgress, 0);

        Ball.position = ballStartingPosition;
        ballVelocity = 0;
        IsDead = false;
        isLevelComplete = false;
        Singleton<GameManager>.Instance.AwakeGame();
    }

    private void OnInputStart(Vector2 position)
    {
        if (isLevelComplete)
        {
            return;
        }

        if (IsDead)
        {
            Singleton<ScoreManager>.Instance.ResetScore();
            Singleton<LevelManager>.Instance.ResetProgressByLevel();
        }

        if (Singleton<GameManager>.Instance.State != GameState.Running)
        {
            Singleton<GameManager>.Instance.StartGame();
            PanelManager.GetPanel<StartPanel>().Close();
        }

        isHolding = true;
        segmentsBrokenSinceInputStart = 0;
        segmentBreaker.StartProcessingCollisions();
    }

    /// <summary>
    /// Letting go in time forgives an obstacle touched during the grace delay.
    /// </summary>
    private void OnInputEnd(Vector2 position)
    {
        if (!isHolding)
        {
            return;
        }

        isHolding = false;
        segmentBreaker.CheckForNearMissIfNecessary();
        segmentBreaker.StopProcessingCollisions();
        segmentBreaker.ResetDelayedDeath();
    }

    private void FixedUpdate()
    {
        if (Singleton<GameManager>.Instance.State != GameState.Running)
        {
            return;
        }

        if (isHolding)
        {
            ballVelocity = -FallSpeed;
        }
        else if (ballVelocity < 0 && IsOnJumpTrigger())
        {
            ballVelocity = BounceSpeed;
        }
        else
        {
            ballVelocity -= Gravity * Time.deltaTime;
        }

        Ball.position += Vector3.up * ballVelocity * Time.deltaTime;
    }

    private bool IsOnJumpTrigger()
    {
        foreach (Collider other in Physics.OverlapSphere(Ball.position + jumpCheckOffset, jumpCheckRadius))
        {
            if (other.tag == "Jump Trigger")
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The number of segments broken since the current touch began.
    /// </summary>
    public int GetScoreMultiplier()
    {
        return segmentsBrokenSinceInputStart;
    }

    public void BreakSegment(SegmentBehaviour segment)
    {
        Segments.Remove(segment);
        segmentsBrokenSinceInputStart++;

        int multiplier = GetScoreMultiplier();
        Singleton<ScoreManager>.Instance.AddScore(multiplier);
        PanelManager.GetPanel<ScorePanel>().ShowTextPopUpScoreAtWorldPosition(segment.transform.position, "+" + multiplier);
        PanelManager.GetPanel<PerfectPanel>().HitCount++;
        OnSegmentBroke.Invoke(segment.transform.position);

        if (Singleton<PerfectManager>.Instance.IsPerfect && Segments.Count > 0)
        {
            Segments[0].MakeGood();
        }
    }

    public void Die(Vector3 position)
    {
        IsDead = true;
        OnDie.Invoke(position);
        Singleton<GameManager>.Instance.EndGame();
        PanelManager.Open<StartPanel>();
    }

    public void CompleteLevel(Vector3 position)
    {
        if (isLevelComplete)
        {
            return;
        }

        isLevelComplete = true;
        OnFinishReached.Invoke(position);
        Singleton<GameManager>.Instance.EndGame();
        PanelManager.Open<LevelCompletePanel>();
        PanelManager.Open<LevelPassedPanel>();
    }

    public void GoToNextLevel()
    {
        Singleton<LevelManager>.Instance.GoToNextLevel();
    }
}
