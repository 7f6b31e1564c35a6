/*
 * Menu panel that ends the current game when opened and opens GamePanel when start is clicked.
 */
using UnityEngine;
using Belnolio.Panels;

public class MenuPanel : WooPanel
{
    GameManager gameManager => Singleton<GameManager>.Instance;

    void OnOpen()
    {
        gameManager.EndGame();
    }

    public void OnStartGameClick()
    {
        PanelManager.Open<GamePanel>();
    }
}
