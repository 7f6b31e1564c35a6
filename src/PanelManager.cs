using UnityEngine;

namespace Belnolio.Panels
{
    public static class PanelManager
    {
        /// <summary>
        /// Finds the scene's panel of type T, open or closed.
        /// </summary>
        public static T GetPanel<T>() where T : WooPanel
        {
            return Object.FindObjectOfType<T>(true);
        }

        public static T Open<T>() where T : WooPanel
        {
            T panel = GetPanel<T>();
            panel.Open();
            return panel;
        }
    }
}
