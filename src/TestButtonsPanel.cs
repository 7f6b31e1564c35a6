/*
 * Panel whose lifecycle hooks are all empty, so it adds no behaviour of its own to WooPanel.
 */
using UnityEngine;
using Belnolio.Panels;

public class TestButtonsPanel : WooPanel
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
