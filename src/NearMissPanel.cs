/*
 * Panel whose lifecycle hooks are all empty, so it adds nothing to WooPanel.
 */
using Belnolio.Panels;

public class NearMissPanel : WooPanel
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
