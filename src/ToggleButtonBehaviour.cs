/*
 * Swaps two images for a toggle: true shows SriteOff and hides SriteOn, and false does the
 * reverse.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButtonBehaviour : MonoBehaviour
{
    public Image SriteOn;
    public Image SriteOff;

    public void SetToggle(bool value)
    {
        if (value)
        {
            SriteOn.enabled = false;
            SriteOff.enabled = true;
        }
        else
        {
            SriteOn.enabled = true;
            SriteOff.enabled = false;
        }
    }
}
