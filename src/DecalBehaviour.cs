using UnityEngine;

/// <summary>
/// Marks a decal the ball leaves on a platform, so SegmentBreakerBehaviour.SetDecalsEnabled can
/// find and clear them.
/// </summary>
public class DecalBehaviour : MonoBehaviour
{
}
