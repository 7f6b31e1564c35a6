/*
 * Panel with only empty lifecycle hooks, adding no behaviour to WooPanel.
 */
using Belnolio.Panels;

public class SettingsPanel : WooPanel
{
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

    }
}
