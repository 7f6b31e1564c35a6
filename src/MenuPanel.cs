using UnityEngine;
using Belnolio.Panels;

public class MenuPanel : WooPanel
{
    GameManager gameManager;

    void OnOpen()
    {
        gameManager.EndGame();
    }

    public void OnStartGameClick()
    {
        PanelManager.Open<GamePanel>();
    }
}
