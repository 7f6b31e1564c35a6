/// <summary>
/// Passes interstitial and cross-promo requests straight on to the matching VoodooSauce calls.
/// </summary>
public class AdsManager : Singleton<AdsManager>
{
    public void ShowInterstitialAfterWin()
    {
        VoodooSauce.ShowInterstitial();
    }

    public void ShowCrossPromo()
    {
        VoodooSauce.ShowCrossPromo();
    }

    public void HideCrossPromo()
    {
        VoodooSauce.HideCrossPromo();
    }
}
