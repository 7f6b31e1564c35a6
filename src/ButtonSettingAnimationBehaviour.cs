/*
 * Toggles a settings menu open or closed with DOTween. The icon turns half a turn, and the
 * sub-buttons slide out along local X or return to zero.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class ButtonSettingAnimationBehaviour : MonoBehaviour
{
    public float time  = 1f;
    public float shift = 130f;

    public bool                    IsOpen;
    public List<Transform>         SubButtoms = new List<Transform>();
    public Transform               SettingIcon;

    public void PlayAnimation()
    {
        IsOpen = !IsOpen;
        SettingIcon.DOKill();
        var openFactor = IsOpen ? 1 : 0;
        SettingIcon.DORotate(Vector3.forward * 180f * openFactor, time);

        for (int i = 0; i < SubButtoms.Count; i++)
        {
            SubButtoms[i].DOKill();
            // When open, the target is shift*(i+1): with shift 130, button 0 goes to 130 and
            // button 1 to 260. When closed, every target is 0.
            SubButtoms[i].DOLocalMoveX(shift * openFactor + shift * (i * openFactor), time);
        }
    }
}
