using UnityEngine;

/// <summary>
/// Pulls a broken piece down harder than gravity alone, so it falls out of sight quickly.
/// </summary>
public class ExtraGravityBehaviour : MonoBehaviour
{
    public float ExtraGravity = 30f;

    private Rigidbody thisRigidbody;

    private void Awake()
    {
        thisRigidbody = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        thisRigidbody.AddForce(Vector3.down * ExtraGravity, ForceMode.Acceleration);
    }
}
