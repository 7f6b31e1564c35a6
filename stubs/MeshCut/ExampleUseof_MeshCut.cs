// Stand-in for the mesh-cutting asset's component: no mesh is cut, so Cut makes no pieces and Pieces
// stays empty; the segment's own pieces are what flies.
using System.Collections.Generic;
using UnityEngine;

public class ExampleUseof_MeshCut : MonoBehaviour
{
    public List<GameObject> Pieces = new List<GameObject>();

    public void Cut()
    {
    }

    public void PressEnd() => Pieces.Clear();
}
