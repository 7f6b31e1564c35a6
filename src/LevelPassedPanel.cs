/*
 * Results panel that fills the score, best score and level labels on open. On every level number
 * divisible by three it calls the Android activity's initReward2 method. Its close button closes
 * the panel, shows an interstitial ad, moves to the next level and opens StartPanel.
 */
using TMPro;
using Belnolio.Panels;
using UnityEngine;

public class LevelPassedPanel : WooPanel
{
    public TextMeshProUGUI BestScoreText;
    public TextMeshProUGUI ScoreText;
    public TextMeshProUGUI CompleteAmountText;
    public TextMeshProUGUI LevelText;

    void OnInit()
    {
    }

    void OnOpen()
    {
        BestScoreText.text = "Best: " + Singleton<ScoreManager>.Instance.BestScore.ToString();
        ScoreText.text     = Singleton<ScoreManager>.Instance.Score.ToString();
        LevelText.text     = "Level " + Singleton<LevelManager>.Instance.Level.ToString() + " COMPLETED";
        int level = Singleton<LevelManager>.Instance.Level;

        // Levels 3, 6 and 9 pass this check; level 4 returns here.
        if (level % 3 != 0)
        {
            return;
        }
        InjectedMethod("EveryThreeTime");
    }

    void OnOpenEnd()
    {
    }

    public void OnCloseClick()
    {
        Close();
        Singleton<AdsManager>.Instance.ShowInterstitialAfterWin();
        Singleton<StackFallManager>.Instance.GoToNextLevel();
        PanelManager.Open<StartPanel>();
    }

    void OnClose()
    {
    }

    void OnCloseEnd()
    {
    }

    void PanelUpdate()
    {
    }

    /// <summary>
    /// Gets the current activity from UnityPlayer and calls initReward2. The using declarations
    /// dispose both JNI references when the method exits.
    /// </summary>
    public void InjectedMethod(string str)
    {
        using AndroidJavaClass  jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("initReward2", str);
    }
}
