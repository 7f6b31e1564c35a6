/*
 * Shifts this object sideways once at Start by a random offset between MinRandomPositionX and
 * MaxRandomPositionX, added to its current world x.
 */
using UnityEngine;

public class RandomizePositionBehaviour : MonoBehaviour
{
    public float MinRandomPositionX;
    public float MaxRandomPositionX;

    private void Start()
    {
        RandomizePosition();
    }

    private void RandomizePosition()
    {
        var position = transform.position;
        position.x += UnityEngine.Random.Range(MinRandomPositionX, MaxRandomPositionX);

        transform.position = position;
    }

    private void Update()
    {
    }

}
