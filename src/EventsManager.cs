using System;
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Game-wide events. They are public fields so the classes that own the moment raise them
    /// directly (PickController the pick and release, ScreenManager the scene load, the gift box
    /// its click); the last two are raised through their Trigger methods.
    /// </summary>
    public class EventsManager : MonoBehaviour
    {
        public static EventsManager Instance;

        /// <summary>An object was picked up.</summary>
        public Action<PickController> OnCurrentPickedObj;
        /// <summary>The held object was released.</summary>
        public Action<PickController> OnCurrentReleasedObj;
        /// <summary>A scene is being loaded.</summary>
        public Action<Scene.Type> OnLoadScene;
        public Action OnClickGiftBox;
        public Action OnShowHeartsMenu;
        /// <summary>A character is picked up (true) or released (false).</summary>
        public Action<bool> OnCharacterDragState;
        /// <summary>A MenuLockItem's lock state changed; the argument is its GameObject.</summary>
        public Action<GameObject> OnItemLockStateChanged;

        void Awake()
        {
            Instance = this;
        }

        public void TriggerCharacterDragState(bool dragging)
        {
            if (OnCharacterDragState != null)
                OnCharacterDragState(dragging);
        }

        public void TriggerOnItemLockStateChanged(GameObject item)
        {
            if (OnItemLockStateChanged != null)
                OnItemLockStateChanged(item);
        }
    }
}
