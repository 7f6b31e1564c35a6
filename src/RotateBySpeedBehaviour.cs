/*
 * Rotates this object every frame while the game is Running, around the components of axis,
 * starting from its initial rotation. Start offsets that rotation by the inspector Delay, then
 * reuses Delay as a depth-based start angle. Move adds Speed times the segments manager's
 * RotationAnimationTime times two to that angle. Input start and end events only toggle
 * hasInputStarted.
 */
using UnityEngine;

public class RotateBySpeedBehaviour : MonoBehaviour
{
    public Vector3 axis = Vector3.up;

    public float Speed;
    public float Delay;

    public AnimationCurve SpeedCurve;

    private Quaternion startingRotation;
    private float speedModifier = 2f;

    private float previousAngle;

    private bool hasInputStarted;
    private float timeInputStarted;
    private float animationTime;
    private void Awake()
    {
    }

    private void OnEnable()
    {
        Belnolio.Panels.PanelManager.GetPanel<InputPanel>().OnInputMove.AddListener(OnInputMove);
        Belnolio.Panels.PanelManager.GetPanel<InputPanel>().OnInputStart.AddListener(OnInputStart);
        Belnolio.Panels.PanelManager.GetPanel<InputPanel>().OnInputEnd.AddListener(OnInputEnd);
    }

    private void OnDisable()
    {
        var inputPanel = Belnolio.Panels.PanelManager.GetPanel<InputPanel>();
        inputPanel?.OnInputMove.RemoveListener(OnInputMove);
        inputPanel?.OnInputStart.RemoveListener(OnInputStart);
        inputPanel?.OnInputEnd.RemoveListener(OnInputEnd);
    }

    private void OnInputStart(Vector2 pos)
    {
        hasInputStarted = true;
    }

    private void OnInputEnd(Vector2 pos)
    {
        hasInputStarted = false;
    }

    private void OnInputMove(Vector2 delta)
    {
    }

    private void Start()
    {
        startingRotation = transform.localRotation;
        startingRotation = RotateBy(startingRotation, Delay);

        // Delay is overwritten after use: an object at y = -10 starts at angle -40, so deeper
        // objects start further round.
        Delay = -Mathf.Abs(transform.position.y) * 4;

        previousAngle = Delay;
    }

    private void Update()
    {
        if (Singleton<GameManager>.Instance.State == GameState.Running)
        {
            Move();
        }
    }

    private Quaternion RotateBy(Quaternion quat, float deltaY)
    {
        Vector3 euler = quat.eulerAngles;
        euler.y += deltaY;
        quat.eulerAngles = euler;

        return quat;
    }

    private void Move()
    {
        var time = Time.time / 4f;

        var endTime = Singleton<LevelManager>.Instance.CurrentLevelProgressRequirement.RequiredProgress;
        var t = Mathf.Abs(transform.position.y) / endTime;

        var timeOffset = Mathf.Sin(time + t * 2f);

        var speed = Singleton<DifficultyManager>.Instance.DifficultyCurve.Evaluate(timeOffset);

        // previousAngle is not advanced here, so the angle follows RotationAnimationTime rather
        // than accumulating from frame to frame.
        var angle = previousAngle + Speed * Singleton<SegmentsManager>.Instance.RotationAnimationTime * speedModifier;



        var rot = startingRotation;
        var euler = rot.eulerAngles;

        // Each non-zero axis component replaces that Euler angle with angle scaled by it, while
        // zero components keep the starting value, so the default up axis turns only around y.
        if (Mathf.Abs(axis.y) > 0)
            euler.y = angle * axis.y;

        if (Mathf.Abs(axis.x) > 0)
            euler.x = angle * axis.x;

        if (Mathf.Abs(axis.z) > 0)
            euler.z = angle * axis.z;

        rot.eulerAngles = euler;

        transform.localRotation = rot;
    }
}
