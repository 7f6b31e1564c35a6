/*
 * Settings UI that shows the music mute state on its audio button and toggles audio mute. It also
 * passes on leaderboard, purchase-restore and no-ads purchase requests.
 */
using UnityEngine;
using Belnolio.Panels;

public class UIPanel : WooPanel
{
    public ToggleButtonBehaviour AudioButton;

    void OnOpen()
    {
        AudioButton.SetToggle(Singleton<AudioManager>.Instance.MusicMuted);
    }

    public void TurnOnOffMusic()
    {
        // Music and sound are toggled separately, and the button then shows only the music state.
        Singleton<AudioManager>.Instance.ToggleMute(AudioManager.AudioType.Music);
        Singleton<AudioManager>.Instance.ToggleMute(AudioManager.AudioType.Sound);
        AudioButton.SetToggle(Singleton<AudioManager>.Instance.MusicMuted);
    }

    public void OpenGameCenter()
    {
        Debug.Log("Call OpenGameCenter");
        Singleton<LeaderboardManager>.Instance.ShowLeaderboard();
    }

    public void RestorePurchases()
    {
        Debug.Log("Call RestorePurchases");
        Singleton<GamePurchase>.Instance.RestorePurchases();
    }

    public void NoAds()
    {
        Debug.Log("Call NoAds");
        Singleton<GamePurchase>.Instance.Purchase("noads");
    }

}
