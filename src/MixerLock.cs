/*
 * Locks the fruit compartment while this Container holds an object and unlocks it when the object
 * is removed. Locking shrinks the fruit collider to zero size and disables every child's
 * BoxCollider2D. Unlocking restores the 1.9 by 2.6 size and re-enables them.
 */
using UnityEngine;
namespace Zalmera {
    public class MixerLock : MonoBehaviour
    {
        public BoxCollider2D fruitContainer;
        Container con;
        bool locked;

        void Start()
        {
            // The compartment starts locked and stays closed until an object is first removed.
            locked = true;
            ToggleLock();
            con = GetComponent<Container>();
            con.OnReceivedObject += HandleRecived;
            con.OnRemovedObject += HandleRemoved;
        }

        private void HandleRecived(PickController pc)
        {
            locked = true;
            ToggleLock();
        }
        private void HandleRemoved(PickController pc)
        {
            locked = false;
            ToggleLock();
        }

        void ToggleLock()
        {
            fruitContainer.size = new Vector2(1.9f, 2.6f);
            if (locked)
            {
                fruitContainer.size = Vector2.zero;
            }
            foreach(Transform child in fruitContainer.transform)
            {
                child.GetComponent<BoxCollider2D>().enabled = !locked;
            }
        }

    }
}
