// Stand-in for DoozyUI's UIManager, which can't be had here: it keeps which UI elements are shown and prints
// each change.
using System.Collections.Generic;
using UnityEngine;

namespace DoozyUI
{
    public static class UIManager
    {
        public static readonly List<string> shown = new List<string>();

        public static void ShowUiElement(string elementName, string elementCategory, bool instantAction)
        {
            if (!shown.Contains(elementName))
            {
                shown.Add(elementName);
                Debug.Log("[ui] show " + elementCategory + "/" + elementName);
            }
        }

        public static void HideUiElement(string elementName, string elementCategory)
        {
            if (shown.Remove(elementName))
                Debug.Log("[ui] hide " + elementCategory + "/" + elementName);
        }
    }
}
