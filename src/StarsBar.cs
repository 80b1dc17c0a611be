/*
 * Shows a lock item's star price as a row of star objects and fills as many as the player's
 * balance in that currency covers. When the price is met, it switches the lock icon and turns on
 * the effect. SetLock builds the row. StarsChanged refreshes it and is subscribed to
 * MenuCanvas.StarsAmmountChanged in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Zalmera
{
    public class StarsBar : MonoBehaviour
    {


        List<GameObject> stars;
        public GameObject Effect;
        public Image LockRenderer;
        public Sprite Locked;
        public Sprite Unlocked;
        MenuLockItem itm;
        public GameObject StarObject;
        bool Once = false;

        public void SetLock(MenuLockItem item)
        {
            // Existing children are collected first and then destroyed, which clears any row built
            // by an earlier call.
            List<Transform> toDelete = new List<Transform>();

            // Delete the stars in case its is already created
            for (int i = 0; i < transform.childCount; i++)
            {
                toDelete.Add(transform.GetChild(i));
            }

            for (int i = 0; i < toDelete.Count; i++)
            {
                Destroy(toDelete[i].gameObject);
            }

            stars = new List<GameObject>();

            itm = item;

            // Generate the needed stars for the price
            for (int i = 0; i < itm.Price; ++i)
            {
                GameObject star = Instantiate(StarObject);
                star.transform.SetParent(transform);
                star.transform.localScale = Vector3.one;
                stars.Add(star);
            }
        }

        /// <summary>
        /// Add color to price and update effect if is needed, subscribe to stars ammount changed to update
        /// </summary>
        public void StarsChanged()
        {
            // Unity's overloaded equality makes a destroyed component compare equal to null, so a
            // handler still called after destruction unsubscribes itself.
            if (this == null || gameObject == null)
            {
                MenuCanvas.Instance.StarsAmmountChanged -= StarsChanged;
                return;
            }

            // Until SetLock has run there is no item and no row to update.
            if (itm == null)
            {
                return;
            }
            int ammount = MenuLockItem.GetCurrency(itm.currency);
           
                for (int i = 0; i < stars.Count; i++)
                {
                    // Each star's first child acts as its filled marker; all markers are cleared
                    // before refilling.
                    stars[i].transform.GetChild(0).gameObject.SetActive(false);
                }

                if (ammount >= itm.Price)
                {
                    Effect.SetActive(true);
                    // Clamping to the price keeps the fill loop within the star count. Example:
                    // price 3 with balance 5 fills 3 stars and shows the unlocked icon at 1.4
                    // scale; balance 1 fills one star and stays locked. A price of 0 always shows
                    // unlocked.
                    ammount = itm.Price;
                    LockRenderer.sprite = Unlocked;
                    LockRenderer.rectTransform.localScale = Vector3.one * 1.4f;
                }
                else
                {
                    Effect.SetActive(false);
                    LockRenderer.sprite = Locked;
                    LockRenderer.rectTransform.localScale = Vector3.one;
                }

                for (int i = 0; i < ammount; i++)
                {
                    stars[i].transform.GetChild(0).gameObject.SetActive(true);
                }
        }
        void Start()
        {
            MenuCanvas.Instance.StarsAmmountChanged += StarsChanged;
        }
    }
}
