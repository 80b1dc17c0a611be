using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// The game's shared state: the registries the props and characters fill as they start, the
    /// lock items, and the three balances (SaveManager loads and saves them).
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static GameManager Instance;

        /// <summary>Every character, in the order their Start ran (CharController adds itself).</summary>
        public List<CharController> allCharacters = new List<CharController>();
        /// <summary>Every drop zone (Container adds itself).</summary>
        public List<Container> allContainers = new List<Container>();
        /// <summary>The characters' CharHat zones (Container adds them).</summary>
        public List<Container> allTopCharacterContainers = new List<Container>();
        /// <summary>Every MenuLockItem, each once (MenuLockItem.Start registers through AddLockItem).</summary>
        public List<MenuLockItem> lockedItems = new List<MenuLockItem>();

        public int HeartsCollected;
        public int StarsColected;
        public int IAPCollected;

        void Awake()
        {
            Instance = this;
            // Whichever of the two wakes second loads the save, so both orders work.
            if (SaveManager.Instance != null)
                SaveManager.Instance.LoadGame();
        }

        /// <summary>
        /// Registers a lock item; an item already in the list is not added again.
        /// </summary>
        public void AddLockItem(MenuLockItem item)
        {
            if (item != null && !lockedItems.Contains(item))
                lockedItems.Add(item);
        }
    }
}
