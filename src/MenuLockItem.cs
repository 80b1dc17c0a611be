/*
 * Keeps a menu item's locked state in PlayerPrefs under its GameObject name, 0 for locked and 1
 * for unlocked. Static helpers check or spend currency held by GameManager. Awake seeds the key
 * from the inspector value on first run and then loads it, and Start registers the item with
 * GameManager. The SetLockState overloads write the new state, save, and raise both onStateChanged
 * and the EventsManager event. Items that share a GameObject name share one saved state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
namespace Zalmera
{
    public class MenuLockItem : MonoBehaviour
    {
        public enum CurrencyType : byte { Stars = 0x0000, Hearts = 0x0001 , Iap = 0x0002}
        public CurrencyType currency;
        public bool IsLocked = false;
        public int Price = 0;
        public float SecondaryPrice = 1.9f;
        public Action<bool> onStateChanged; // true = locked, false = unlocked

        bool Default = false;

        /// <summary>
        /// Returns whether the balance covers Ammount, and if Substract is set, deducts it and
        /// saves. Example: with 5 hearts, Ammount 3 gives true and leaves 2; Ammount 6 gives false
        /// and changes nothing.
        /// </summary>
        public static bool CheckIfCurrencyIsEnough(CurrencyType type, int Ammount, bool Substract)
        {
            switch (type)
            {
                case CurrencyType.Hearts:
                    if (GameManager.Instance.HeartsCollected >= Ammount)
                    {
                        if (Substract)
                        {   
                            GameManager.Instance.HeartsCollected -= Ammount;
                            SaveManager.Instance.SaveGame();
                        }
                        return true;
                    }
                    else return false;
                case CurrencyType.Iap:
                     if (GameManager.Instance.IAPCollected >= Ammount)
                    {
                        if (Substract)
                        {
                            GameManager.Instance.IAPCollected -= Ammount;
                            SaveManager.Instance.SaveGame();
                        }
                        return true;
                    }
                    else return false;
                case CurrencyType.Stars:
                    if (GameManager.Instance.StarsColected >= Ammount)
                    {
                        if (Substract)
                        {
                            GameManager.Instance.StarsColected -= Ammount;
                            SaveManager.Instance.SaveGame();
                        }
                        return true;
                    }
                    else return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads the current balance for a currency type; any other value gives 0.
        /// </summary>
        public static int GetCurrency(MenuLockItem.CurrencyType type)
        {
            switch (type)
            {
                case CurrencyType.Hearts:
                    return GameManager.Instance.HeartsCollected;
                case CurrencyType.Iap:
                    return GameManager.Instance.IAPCollected;
                case CurrencyType.Stars:
                    return GameManager.Instance.StarsColected;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Leaves IsLocked unchanged when no key is stored.
        /// </summary>
        public void UpdateStatus()
        {
            if (PlayerPrefs.HasKey(gameObject.name))
            {
                if (PlayerPrefs.GetInt(gameObject.name) == 0)
                {
                    IsLocked = true;
                }
                else
                {
                    IsLocked = false;
                }
            }
        }
        /// <summary>
        /// Although this is an instance method, it resets every item registered in
        /// GameManager.lockedItems to the lock state it had at Awake, and saves after each one.
        /// </summary>
        public void ResetToDefault()
        {
            foreach (MenuLockItem item in GameManager.Instance.lockedItems)
            {
                item.IsLocked = item.Default;
                if (item.IsLocked)
                {
                    PlayerPrefs.SetInt(item.gameObject.name, 0);
                }
                else
                {
                    PlayerPrefs.SetInt(item.gameObject.name, 1);
                }
                PlayerPrefs.Save();
            }
        }

        void Awake()
        {
            // Default captures the inspector value before UpdateStatus can overwrite it with the
            // saved one, so ResetToDefault can restore it later.
            Default = IsLocked;
            if (!PlayerPrefs.HasKey(gameObject.name))
            {

                if (IsLocked)
                {
                    PlayerPrefs.SetInt(gameObject.name, 0);
                }
                else
                {
                    PlayerPrefs.SetInt(gameObject.name, 1);
                }
                PlayerPrefs.Save();
            }
            // After the first run, the saved value takes precedence over the inspector value.
            UpdateStatus();
        }

        // Use this for initialization
        void Start()
        {
            GameManager.Instance.AddLockItem(this);
        }

        public void SetLockState(bool LockItem)
        {
            IsLocked = LockItem;

            if (IsLocked)
            {
                PlayerPrefs.SetInt(gameObject.name, 0);
            }
            else
            {
                PlayerPrefs.SetInt(gameObject.name, 1);
            }
            PlayerPrefs.Save();

            if (onStateChanged != null)
                onStateChanged(LockItem);

            EventsManager.Instance.TriggerOnItemLockStateChanged(gameObject);
        }

        /// <summary>
        /// Finds the first registered item whose name matches obj's name and applies the same
        /// write, save and notifications as the instance method. The event receives obj itself.
        /// With no match, nothing happens.
        /// </summary>
        public static void SetLockState(GameObject obj, bool LockItem)
        {
            foreach (MenuLockItem item in GameManager.Instance.lockedItems)
            {
                if (item.name == obj.name)
                {
                    item.IsLocked = LockItem;
                    if (item.IsLocked)
                    {
                        PlayerPrefs.SetInt(item.gameObject.name, 0);
                    }
                    else
                    {
                        PlayerPrefs.SetInt(item.gameObject.name, 1);
                    }
                    PlayerPrefs.Save();

                    if (item.onStateChanged != null)
                        item.onStateChanged(LockItem);

                    EventsManager.Instance.TriggerOnItemLockStateChanged(obj);
                    break; // no need to iterate for the rest of objects
                }
            }
        }
    }
}
