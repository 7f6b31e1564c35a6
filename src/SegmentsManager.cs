using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The segment shapes and how they look: the scale curve down the tower, the pieces' alpha, the
/// decals' depth, and the clock that turns the segments.
/// </summary>
public class SegmentsManager : Singleton<SegmentsManager>
{
    public List<SegmentsSettings> Segments = new List<SegmentsSettings>();
    public AnimationCurve ScaleCurve;
    public float BlockAlpha = 1f;
    public float DecalSizeY = 0.1f;

    public float RotationAnimationTime { get; private set; }

    /// <summary>
    /// The shape for a point of the tower, from 0 at the top to 1 at the bottom.
    /// </summary>
    public SegmentsSettings GetActiveSegment(float progressPercentage)
    {
        return Segments[Mathf.Clamp((int)(progressPercentage * Segments.Count), 0, Segments.Count - 1)];
    }

    private void Update()
    {
        RotationAnimationTime += Time.deltaTime;
    }
}
