/*
 * Panel that shows the completed level number when opened and closes itself as soon as its
 * open-end hook runs. It can also call the current Android activity's initReward2 method with a
 * string through JNI.
 */
using TMPro;
using Belnolio.Panels;
using UnityEngine;

public class LevelCompletePanel : WooPanel
{
    public TextMeshProUGUI CompleteText;
    public int m_Level;

    void OnInit()
    {
    }

    void OnOpen()
    {
        CompleteText.text = "LEVEL " + Singleton<LevelManager>.Instance.Level.ToString() + " COMPLETE!";
    }

    void OnOpenEnd()
    {
        Close();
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
    public void InjectedMethod(string str)
    {
        AndroidJavaClass  jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("initReward2", str);
    }


}
