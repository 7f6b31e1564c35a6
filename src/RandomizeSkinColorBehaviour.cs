/*
 * Rolls this object's SkinColorSetterBehaviour type in Awake: a value in [0, 1.1] below 0.5 gives
 * Segment (about 45% of rolls), and anything else gives Bad.
 */
using UnityEngine;
using static SkinColorSetterBehaviour;

public class RandomizeSkinColorBehaviour : MonoBehaviour
{
    private SkinColorSetterBehaviour skinColorSetter;

    private void Awake()
    {
        skinColorSetter = GetComponent<SkinColorSetterBehaviour>();
        RandomizeColor();
    }

    private void RandomizeColor()
    {
        var chance = UnityEngine.Random.Range(0f, 1.1f);

        if (chance < 0.5f)
        {
            skinColorSetter.MeshCT = SkinColorType.Segment;
        }
        else if (chance < 1.1f)
        {
            skinColorSetter.MeshCT = SkinColorType.Bad;
        }
    }

    private void Start()
    {
    }

    private void Update()
    {

    }

}
