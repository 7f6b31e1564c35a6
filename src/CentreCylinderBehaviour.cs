using UnityEngine;

public class CentreCylinderBehaviour : MonoBehaviour
{
    /// <summary>
    /// Sizes the unit cylinder to the given radius, keeping its height.
    /// </summary>
    public void SetScale(float radius)
    {
        transform.localScale = new Vector3(radius * 2f, transform.localScale.y, radius * 2f);
    }
}
