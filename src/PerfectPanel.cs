/*
 * Drives a perfect-streak display. UpdatePerfect sets the fill image amount, fades the background,
 * fill image and perfect text in when progress rises above zero, and fades them out when it
 * returns to zero. An isFading flag blocks new fades until the fill image's fade finishes.
 * PanelUpdate writes HitCount into its label, and NearMiss punches the background's scale.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Belnolio.Panels;
using DG.Tweening;

public class PerfectPanel : WooPanel
{

    public Image FillImage;
    public Image BackgroundImage;

    public TextMeshProUGUI PerfectText;
    public int HitCount;
    public TextMeshProUGUI HitCountText;
    public Transform ball;
    bool isFading = false;

    public void UpdatePerfect(float progress)
    {
        if (FillImage == null || HitCountText == null)
        {
            if (FillImage == null)
            {
                Debug.Log("Fill Image is null");
            }
            if (HitCountText == null)
            {
                Debug.Log("HitCountText is null");
            }
            return;
        }

        FillImage.fillAmount = progress;

        // While a fade runs, calls only update fillAmount. The flag is cleared by the completion
        // callback of the fill image's fade.
        if (progress > 0 && !isFading)
        {
            BackgroundImage.DOFade(0.2f, 0.2f);
            ShowText();
            FillImage.DOFade(1f, 0.2f).OnComplete(() => { this.isFading = false; });
            isFading = true;
            HitCountText.enabled = true;
        }
        else if (progress == 0 && !isFading)
        {
            HideImages();
            HitCount = 0;
            HitCountText.enabled = false;
        }
    }

    public void NearMiss()
    {
        // Completing any running tween first keeps repeated punches from stacking on an already
        // changed scale.
        BackgroundImage.transform.DOKill(true);
        BackgroundImage.transform.DOPunchScale(Vector3.one * 1.2f, 1, 5, 0.5f);
    }

    public void ShowText()
    {
        PerfectText.DOFade(1f, 0.2f);
    }

    public void HideText()
    {
        PerfectText.DOFade(0f, 0.2f);
    }

    public void HideImages()
    {
        isFading = true;
        BackgroundImage.DOFade(0, 0.2f);
        HideText();
        FillImage.DOFade(0f, 0.2f).OnComplete(() => { this.isFading = false; });
    }

    void OnInit()
    {
    }

    void OnOpen()
    {

    }

    void OnOpenEnd()
    {
    }

    void OnClose()
    {

    }

    void OnCloseEnd()
    {
    }

    void PanelUpdate()
    {
        HitCountText.text = HitCount.ToString();
    }
}
