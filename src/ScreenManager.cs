using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Knows which scene is shown and announces scene changes through EventsManager.OnLoadScene.
    /// </summary>
    public class ScreenManager : MonoBehaviour
    {
        public static ScreenManager Instance;

        /// <summary>
        /// The scene shown now; set it in the scene for the one the game starts in.
        /// </summary>
        public Scene.Type currentScene = Scene.Type.MainMenu;

        /// <summary>
        /// True while the main menu is shown; follows currentScene.
        /// </summary>
        public bool inMenu = true;

        void Awake()
        {
            Instance = this;
            inMenu = currentScene == Scene.Type.MainMenu;
        }

        public void GoToScene(Scene.Type type)
        {
            currentScene = type;
            inMenu = type == Scene.Type.MainMenu;
            if (EventsManager.Instance != null && EventsManager.Instance.OnLoadScene != null)
                EventsManager.Instance.OnLoadScene(type);
        }
    }
}
