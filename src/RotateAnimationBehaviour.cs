/*
 * Swings this object around its local y axis. A sine of (time + Delay) * Speed is mapped to 0..1
 * and lerped to an angle within ±Amplitude / 2, e.g. Amplitude 30 swings between -15 and 15
 * degrees, while x and z keep the starting rotation.
 */
using UnityEngine;

public class RotateAnimationBehaviour : MonoBehaviour
{
    public float Amplitude;
    public float Speed;
    public float Delay;

    private Quaternion startingRotation;

    private void Awake()
    {
    }

    private void Start()
    {
        startingRotation = transform.localRotation;
    }

    private void Update()
    {
        Move();
    }

    private void Move()
    {
        var time = Mathf.Sin((Time.time + Delay) * Speed);
        var angle = Mathf.Lerp(-Amplitude / 2f, Amplitude / 2f, (time + 1f) / 2f);

        var rot = startingRotation;
        var euler = rot.eulerAngles;
        euler.y = angle;
        rot.eulerAngles = euler;

        transform.localRotation = rot;
    }
}
