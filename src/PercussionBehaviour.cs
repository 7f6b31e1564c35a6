/*
 * Drives one block in a group of sibling blocks. At Start it uses BadChance to roll whether the
 * block is Bad or a normal Segment, and makes sure the group is not left all Bad. It applies the
 * active skin, tints normal blocks from the skin gradient by depth, and recolours them on every
 * skin change. SegmentBehaviour.Awake writes BadChance before this Start runs, and TurnGood or
 * MakeGood later turn blocks normal again.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using static SkinColorSetterBehaviour;

public class PercussionBehaviour : MonoBehaviour
{
    private Vector3 startingScale;
    [Range(0f, 1f)]
    public float BadChance;
    public GameObject BadPrefab;

    private SkinColorSetterBehaviour skinColorSetter;
    private Material thisMaterial;
    private MeshRenderer thisMeshRenderer;
    private Transform thisTransform;

    public bool ShouldRandomizeColor = true;

    private void RandomizeColor()
    {
        var chance = UnityEngine.Random.Range(0f, 1f);

        // Blocks less than 2 units below the origin are never Bad.
        if (-thisTransform.position.y < 2f)
        {
            BadChance = 0f;
        }

        if (chance < BadChance)
        {
            skinColorSetter.MeshCT = SkinColorType.Bad;
        }
        else
        {
            skinColorSetter.MeshCT = SkinColorType.Segment;
        }

        // The list covers every SkinColorSetterBehaviour under the parent, this block included.
        var neighbors = transform.parent.GetComponentsInChildren<SkinColorSetterBehaviour>().ToList();

        if (neighbors.All(el => el.MeshCT == SkinColorType.Bad))
        {
            var numberOfTunnels = Singleton<DifficultyManager>.Instance.GetCurrentNumberOfTunnels(-thisTransform.position.y);

            // Integer division groups depths into bands of RequiredProgress / numberOfTunnels, so
            // blocks in one band share a seed: required progress 100 and 4 tunnels give bands of
            // 25, and y = -60 gives seed 2.
            var random = new System.Random(-(int)thisTransform.position.y / ((int)Singleton<LevelManager>.Instance.CurrentLevelProgressRequirement.RequiredProgress / numberOfTunnels));
            var val = random.Next(neighbors.Count);
            // Next(Count) is below Count, so the index is one of the first three blocks and always
            // exists.
            var neighborIndex = val % 3;

            var neighbor = neighbors[neighborIndex];
            neighbor.MeshCT = SkinColorType.Segment;
            neighbor.GetComponent<PercussionBehaviour>().ChangeColor();

            // The block three places further on is also made normal when the group is long enough.
            if (neighborIndex + 3 < neighbors.Count)
            {
                var neighbor2 = neighbors[neighborIndex + 3];
                neighbor2.MeshCT = SkinColorType.Segment;
                neighbor2.GetComponent<PercussionBehaviour>().ChangeColor();
            }
        }
    }
    private void OnDestroy()
    {
        // Stops any Pulse tween still running on the parent.
        thisTransform.parent?.DOKill();
    }

    private void Awake()
    {
        thisMeshRenderer = GetComponent<MeshRenderer>();
        thisTransform = transform;

        GetComponent<SkinColorSetterBehaviour>().IsActive = false;
    }

    private void Start()
    {
        if (thisTransform.parent != null)
        {
            startingScale = thisTransform.parent.localScale;
            skinColorSetter = GetComponent<SkinColorSetterBehaviour>();

            if (skinColorSetter != null &&
                ShouldRandomizeColor)
            {
                RandomizeColor();
            }

            // ChangeSkin runs after MeshCT is chosen, so the skin colour matches the rolled type;
            // Bad blocks keep that colour because ChangeColor skips them.
            skinColorSetter.ChangeSkin(Singleton<SkinsManager>.Instance.ActiveSkin);

            if (skinColorSetter.MeshCT != SkinColorType.Bad)
            {
                ChangeColor();
            }

            Subscribe();
        }
    }

    public void Subscribe()
    {
        Singleton<SkinsManager>.Instance.OnSkinChange.AddListener((el) =>
        {
            ChangeColor();
        });
    }

    public void ChangeColor()
    {
        if (skinColorSetter != null)
        {
            if (skinColorSetter.MeshCT != SkinColorType.Bad)
            {
                var skin = Singleton<SkinsManager>.Instance.ActiveSkin;
                // Depth as a share of the level: y = -50 with required progress 100 samples the
                // gradient at 0.5.
                var levelPercent = Mathf.Abs(thisTransform.position.y / Singleton<LevelManager>.Instance.CurrentLevelProgressRequirement.RequiredProgress);
                var color = skin.GetGradient(SkinColorType.Segments_Random_Color).Evaluate(levelPercent);
                color.a = Singleton<SegmentsManager>.Instance.BlockAlpha;

                // Writing sharedMaterial changes the material asset itself, so every renderer
                // using it shows this colour.
                thisMeshRenderer.sharedMaterial.color = color;
            }
        }
    }

    public void MakeGood()
    {
        // Same colouring as ChangeColor, but it first forces the block to Segment and does not
        // check for a missing setter.
        skinColorSetter.MeshCT = SkinColorType.Segment;
        var skin = Singleton<SkinsManager>.Instance.ActiveSkin;
        var levelPercent = Mathf.Abs(thisTransform.position.y / Singleton<LevelManager>.Instance.CurrentLevelProgressRequirement.RequiredProgress);
        var color = skin.GetGradient(SkinColorType.Segments_Random_Color).Evaluate(levelPercent);
        color.a = Singleton<SegmentsManager>.Instance.BlockAlpha;

        thisMeshRenderer.sharedMaterial.color = color;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
        }
    }

    public void TurnGood()
    {
        // BroadcastMessage calls TurnGoodMessage on every component under the parent, this block
        // included, so the whole group turns normal.
        transform.parent.BroadcastMessage("TurnGoodMessage");
    }

    private void TurnGoodMessage()
    {
        skinColorSetter.MeshCT = SkinColorType.Segment;
        skinColorSetter.ChangeSkin(Singleton<SkinsManager>.Instance.ActiveSkin);
    }

    private void Pulse()
    {
        if (thisTransform.parent != null)
        {
            // Squashes the parent to 80% height in 0.05 s, then restores the starting height in
            // 0.1 s.
            thisTransform.parent.DOScaleY(startingScale.y * 0.8f, 0.05f).OnComplete(() =>
            {
                if (thisTransform.parent != null)
                {
                    thisTransform.parent.DOScaleY(startingScale.y, 0.1f);
                }
            });
        }
    }
}
