/*
 * Placeholder MonoBehaviour whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class MainRotationBehaviour : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
