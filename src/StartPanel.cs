/*
 * Start screen that shows cross promotion while open and hides it on close. It also opens the
 * leaderboard and can reveal the level-complete text.
 */
using TMPro;
using Belnolio.Panels;
using UnityEngine;

public class StartPanel : WooPanel
{
    public TextMeshProUGUI LevelCompleteText;
    public GameObject CrossPromoGameObject;

    void OnInit()
    {

    }

    public void ShowLevelCompleteText()
    {
        LevelCompleteText.enabled = true;
    }

    public void ShowLeaderboard()
    {
        Singleton<LeaderboardManager>.Instance.ShowLeaderboard();
    }

    void OnOpen()
    {
        Singleton<AdsManager>.Instance.ShowCrossPromo();
    }

    void OnOpenEnd()
    {
    }

    void OnClose()
    {
        Singleton<AdsManager>.Instance.HideCrossPromo();
    }

    void OnCloseEnd()
    {
    }

    void PanelUpdate()
    {
    }
}
