using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Keeps GameManager's balances in PlayerPrefs, as one serialized Save under SaveKey.
    /// </summary>
    public class SaveManager : MonoBehaviour
    {
        public static SaveManager Instance;

        /// <summary>The PlayerPrefs key holding the serialized Save (MenuLockItem keys by object name).</summary>
        public const string SaveKey = "Zalmera.Save";
        const string HeartsKey = "HeartsCollected";
        const string StarsKey = "StarsColected";
        const string IapKey = "IAPCollected";

        // The GameManager the save was last loaded into, so each one is loaded once.
        GameManager loadedInto;

        void Awake()
        {
            Instance = this;
            // Whichever of the two wakes second loads the save, so both orders work.
            LoadGame();
        }

        /// <summary>
        /// Writes the three balances to PlayerPrefs and saves it to disk.
        /// </summary>
        public void SaveGame()
        {
            GameManager gm = GameManager.Instance;
            if (gm == null)
                return;
            Save save = new Save();
            Utils.Set(save, HeartsKey, gm.HeartsCollected);
            Utils.Set(save, StarsKey, gm.StarsColected);
            Utils.Set(save, IapKey, gm.IAPCollected);
            PlayerPrefs.SetString(SaveKey, Utils.Serialize(save));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Loads the saved balances into GameManager, once per GameManager; without a save the
        /// balances stay as they are.
        /// </summary>
        public void LoadGame()
        {
            GameManager gm = GameManager.Instance;
            if (gm == null || gm == loadedInto)
                return;
            loadedInto = gm;
            if (!PlayerPrefs.HasKey(SaveKey))
                return;

            Save save = Utils.Deserialize<Save>(PlayerPrefs.GetString(SaveKey));
            if (save == null)
                return;
            gm.HeartsCollected = Utils.GetInt(save, HeartsKey, gm.HeartsCollected);
            gm.StarsColected = Utils.GetInt(save, StarsKey, gm.StarsColected);
            gm.IAPCollected = Utils.GetInt(save, IapKey, gm.IAPCollected);
        }
    }
}
