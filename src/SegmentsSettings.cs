/*
 * Serializable settings: a segment GameObject and a cylinder radius, default 1.
 */
using UnityEngine;

[System.Serializable]
public class SegmentsSettings
{
    public GameObject Segment;
    public float CylinderRadius = 1f;
}
