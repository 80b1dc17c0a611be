/*
 * Hides its own GameObject while a movable object is picked and shows it again on release. Public
 * methods raise or lower each currency by one, save, and refresh the menu canvas counter.
 */
using Zalmera;
using UnityEngine;
namespace Zalmera
{
    public class Test : MonoBehaviour
    {
        void Picked(PickController pc)
        {
            // Picked objects with disableMove set leave this object visible.
            if (!pc.disableMove)
            {
                gameObject.SetActive(false);
            }
        }
        void Dropped(PickController pc)
        {
            gameObject.SetActive(true);
        }
        private void Start()
        {
            EventsManager.Instance.OnCurrentPickedObj += Picked;
            EventsManager.Instance.OnCurrentReleasedObj += Dropped;
        }

        /// <summary>
        /// Each currency method follows the same order: change GameManager's balance, save the
        /// game, then refresh MenuCanvas.
        /// </summary>
        public void AddHeart()
        {
            GameManager.Instance.HeartsCollected += 1;
            SaveManager.Instance.SaveGame();
            MenuCanvas.Instance.UpdateStarsAmmount();
        }

        public void AddStar()
        {
            GameManager.Instance.StarsColected += 1;
            SaveManager.Instance.SaveGame();
            MenuCanvas.Instance.UpdateStarsAmmount();
        }

        public void AddIap()
        {
            GameManager.Instance.IAPCollected += 1;
            SaveManager.Instance.SaveGame();
            MenuCanvas.Instance.UpdateStarsAmmount();
        }

        /// <summary>
        /// The decrease methods have no lower bound, so a balance of 0 becomes -1.
        /// </summary>
        public void DecreaseHeart()
        {
            GameManager.Instance.HeartsCollected -= 1;
            SaveManager.Instance.SaveGame();
            MenuCanvas.Instance.UpdateStarsAmmount();
        }

        public void DecreaseStar()
        {
            GameManager.Instance.StarsColected -= 1;
            SaveManager.Instance.SaveGame();
            MenuCanvas.Instance.UpdateStarsAmmount();
        }

        public void DecreaseIap()
        {
            GameManager.Instance.IAPCollected -= 1;
            SaveManager.Instance.SaveGame();
            MenuCanvas.Instance.UpdateStarsAmmount();
        }
    }
}
