using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zalmera
{
    /// <summary>
    /// The menu canvas: the stars counter and the menu layouts, to which it forwards by LayoutType.
    /// </summary>
    public class MenuCanvas : MonoBehaviour
    {
        public static MenuCanvas Instance;

        /// <summary>
        /// The stars counter image; collected stars fly to it (StarItem).
        /// </summary>
        public Image StarsImage;

        /// <summary>
        /// Raised by UpdateStarsAmmount after a currency balance changed.
        /// </summary>
        public Action StarsAmmountChanged;

        public List<MenuLayout> layouts = new List<MenuLayout>();

        void Awake()
        {
            Instance = this;
        }

        public void UpdateStarsAmmount()
        {
            if (StarsAmmountChanged != null)
                StarsAmmountChanged();
        }

        public bool IsAnyLayoutVisible()
        {
            foreach (MenuLayout layout in layouts)
            {
                if (layout != null && layout.IsVisible)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Adds go to the layout when that layout is visible and the pointer is over its area;
        /// returns whether it did.
        /// </summary>
        public bool AddIfOverUI(GameObject go, MenuLayout.LayoutType type, float offset)
        {
            MenuLayout layout = GetLayout(type);
            if (layout == null || !layout.IsVisible || !layout.IsOver(InputManager.Instance.GetMousePosition))
                return false;
            return layout.Add(go, offset, true);
        }

        /// <summary>
        /// Parks go in the layout, shifted by offset; playSound plays the layout's add sound
        /// (CharController passes true when the player sent it there, false when it is hidden).
        /// </summary>
        public void AddItemToLayout(GameObject go, MenuLayout.LayoutType type, bool playSound, float offset)
        {
            MenuLayout layout = GetLayout(type);
            if (layout != null)
                layout.Add(go, offset, playSound);
        }

        public void RemoveFromLayout(GameObject go, MenuLayout.LayoutType type)
        {
            MenuLayout layout = GetLayout(type);
            if (layout != null)
                layout.Remove(go);
        }

        MenuLayout GetLayout(MenuLayout.LayoutType type)
        {
            foreach (MenuLayout layout in layouts)
            {
                if (layout != null && layout.type == type)
                    return layout;
            }
            Debug.LogError("MenuCanvas has no layout of type " + type);
            return null;
        }
    }
}
