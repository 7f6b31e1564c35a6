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
        var positon = transform.position;
        positon.x += UnityEngine.Random.Range(MinRandomPositionX, MaxRandomPositionX);

        transform.position = positon;
    }

    private void Update()
    {
    }

}
