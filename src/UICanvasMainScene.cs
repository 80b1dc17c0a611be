// The cross-promo screen below stands in for an ad screen: a plain panel, nothing advertised or fetched.
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// The main scene's canvas; holds the cross-promo screen the back key closes.
    /// </summary>
    public class UICanvasMainScene : MonoBehaviour
    {
        public static UICanvasMainScene Instance;

        public ScreenCrossPromo screenCrossPromo = new ScreenCrossPromo();

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// An ad screen, kept as a plain panel: it is open while its object is active.
        /// </summary>
        [System.Serializable]
        public class ScreenCrossPromo
        {
            public GameObject panel;

            public bool Active
            {
                get { return panel != null && panel.activeSelf; }
            }

            public void Close()
            {
                if (panel != null)
                    panel.SetActive(false);
            }
        }
    }
}
