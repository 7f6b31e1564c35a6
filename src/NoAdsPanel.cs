/*
 * Panel whose lifecycle hooks are all empty, so it adds no behaviour to WooPanel.
 */
using Belnolio.Panels;

public class NoAdsPanel : WooPanel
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
