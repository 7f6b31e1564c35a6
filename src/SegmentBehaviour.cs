/*
 * Sets up one segment of the stack. Awake can swap its children for the manager's active segment
 * prefab, registers the segment with StackFallManager, and decides whether all its blocks get
 * BadChance 1 or 0, which their PercussionBehaviour.Start then reads. Start links it to the
 * segment under the previous sibling of its parent, sizes the centre cylinder, widens the segment
 * by a curve over depth and detaches the cylinder.
 */
using DG.Tweening;
using UnityEngine;

public class SegmentBehaviour : MonoBehaviour
{
    public float BadChance;

    public bool ShouldReplaceSegment = true;
    public bool ShouldScale = true;
    public SegmentBehaviour NextSegment;
    public SegmentBehaviour PreviousSegment;

    public int NumberOfGenSegments;
    public Transform Cylinder;

    public bool WasTouchedByBall;

    private SegmentsSettings segmentPrefab;

    private void Awake()
    {
        if (ShouldReplaceSegment)
        {
            ClearCurrentSegments();
            // Always asks for the prefab at progress 0.
            var progressPercentage = 0;
            segmentPrefab = Singleton<SegmentsManager>.Instance.GetActiveSegment(progressPercentage);

            Instantiate(segmentPrefab.Segment, transform);
        }

        Singleton<StackFallManager>.Instance.Segments.Add(this);

        var level = Singleton<LevelManager>.Instance.Level / 50f;
        var min = Mathf.Lerp(0.3f, 1f, level);
        var tunnels = 1 + (Singleton<LevelManager>.Instance.Level % 5 + 1) / 3f;
        // Level 10: min = Lerp(0.3, 1, 0.2) = 0.44 and tunnels = 1 + 1/3, so min becomes 0.44 -
        // 0.33 = 0.11, an 11% chance that every block in the segment gets BadChance 1.
        min = min - min / tunnels;

        var difficultyPercentageNormalized = UnityEngine.Random.Range(0f, 1f);

        // One roll per segment, so all its blocks share BadChance 1 or 0.
        if (difficultyPercentageNormalized < min)
        {
            difficultyPercentageNormalized = 1f;
        }
        else
        {
            difficultyPercentageNormalized = 0f;
        }

        var childColliders = transform.GetComponentsInChildren<PercussionBehaviour>();
        foreach (var child in childColliders)
        {
            child.BadChance = difficultyPercentageNormalized;
        }
    }

    private void Start()
    {
        var siblingNumber = transform.parent.GetSiblingIndex();

        if (siblingNumber - 1 >= 0)
        {
            var previousSegment = transform.parent.parent.GetChild(siblingNumber - 1)
                                .GetComponentInChildren<SegmentBehaviour>();

            if (previousSegment)
            {
                previousSegment.NextSegment = this;
                PreviousSegment = previousSegment;
            }
        }

        // Depth repeats every 150 units: y = -225 gives 0.5.
        var segmentLocation = Mathf.Abs(transform.position.y) % 150f / 150;

        if (segmentPrefab != null)
            Cylinder.GetComponent<CentreCylinderBehaviour>().SetScale(segmentPrefab.CylinderRadius);

        if (ShouldScale)
        {
            // Widens x and z by half the curve value and leaves the height unchanged.
            transform.localScale = transform.localScale + new Vector3(1f, 0, 1f) * Singleton<SegmentsManager>.Instance.ScaleCurve.Evaluate(segmentLocation) * 0.5f;
        }

        // Once detached, the cylinder keeps its world pose but no longer moves or is destroyed
        // with this segment.
        Cylinder.parent = null;
    }

    private void ClearCurrentSegments()
    {
        // Children tagged Jump Trigger or DontClear survive the clear.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (transform.GetChild(i).tag != "Jump Trigger" &&
                transform.GetChild(i).tag != "DontClear")
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }

    public void MakeGood()
    {
        var childColliders = GetComponentsInChildren<PercussionBehaviour>();

        for (int i = 0; i < childColliders.Length; i++)
        {
            childColliders[i].MakeGood();
        }
    }

    private void OnDestroy()
    {
    }
}
