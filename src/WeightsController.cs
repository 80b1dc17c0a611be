/*
 * Chains weight slots. When this slot receives an object, it zeroes that object's local rotation
 * and disables this slot's collider and the collider on the first child of backSlots. It also
 * enables the next slot's collider. Removal reverses each of these steps, so the object in the
 * previous slot can be picked again and the next slot closes.
 */
using UnityEngine;

namespace Zalmera
{
    public class WeightsController : MonoBehaviour
    {
        public GameObject nextSlots;
        public GameObject backSlots;
        private Container thisSlot;
        // Start is called before the first frame update
        void Start()
        {
            thisSlot = GetComponent<Container>();
            thisSlot.OnReceivedObject += HandleRecievedObject;
            thisSlot.OnRemovedObject += HandleRemovedObject;
        }

        private void HandleRecievedObject(PickController pc)
        {
            pc.transform.localEulerAngles = Vector3.zero;
            GetComponent<BoxCollider2D>().enabled = false;
            if(backSlots != null && backSlots.transform.childCount != 0)
            {
                // The first child of backSlots is the object held there, and it must have a
                // BoxCollider2D for this to work.
                backSlots.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
            }
            
            if(nextSlots != null)
            {
                // nextSlots is toggled on its own BoxCollider2D, unlike backSlots, where the held
                // child's collider is toggled.
                nextSlots.GetComponent<BoxCollider2D>().enabled = true;
            }
        }

        private void HandleRemovedObject(PickController pc)
        {
            GetComponent<BoxCollider2D>().enabled = true;
            if (backSlots != null && backSlots.transform.childCount != 0)
            {
                backSlots.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
            }
            if (nextSlots != null)
            {
                nextSlots.GetComponent<BoxCollider2D>().enabled = false;
            }
        }
    }
}
