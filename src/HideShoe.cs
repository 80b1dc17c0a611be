/*
 * Hides a picked-up character's feet container while this container holds that character, and
 * shows it again on removal.
 */
using UnityEngine;

namespace Zalmera
{
    public class HideShoe : MonoBehaviour
    {
        private Container con;

        
        // Use this for initialization
        private void Start()
        {
            con = GetComponent<Container>();
            con.OnReceivedObject += HandleRecievedObject;
            con.OnRemovedObject += HandleRemovedObject;
        }

        private void HandleRecievedObject(PickController pc)
        {
            // Objects without a CharController pass through without changes.
            if (pc.GetComponent<CharController>() != null)
            {
                pc.GetComponent<CharController>().Feet.container.gameObject.SetActive(false);
            }
        }

        private void HandleRemovedObject(PickController pc)
        {
            if (pc.GetComponent<CharController>() != null)
            {
                pc.GetComponent<CharController>().Feet.container.gameObject.SetActive(true);
            }
        }
    }
}
