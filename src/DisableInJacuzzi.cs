/*
 * Lets a character placed in this Container use only its right hand. On receipt, the item in the
 * left hand, if any, is raised two sorting orders, unrotated and discarded. Then the left-hand and
 * feet containers are deactivated and the right hand is made active. On removal only the left-hand
 * and feet containers are reactivated.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalmera
{
    public class DisableInJacuzzi : MonoBehaviour
    {
        Container con;
        void Start()
        {
            con = GetComponent<Container>();
            con.OnReceivedObject += HandleReceivedObject;
            con.OnRemovedObject += HandleRemovedObject;
        }

        void HandleReceivedObject(PickController pc)
        {
            // The received object must carry a CharController. Only the first child of the
            // left-hand container is treated as the held item.
            if (pc.GetComponent<CharController>().LeftHand.container.transform.childCount != 0)
            {
                pc.GetComponent<CharController>().LeftHand.container.transform.GetChild(0).GetComponent<PickController>()
                 .SetSortingOrderTo(pc.GetComponent<CharController>().LeftHand.container.transform.GetChild(0).GetComponent<PickController>()
                .transform.GetComponentInChildren<SpriteRenderer>().sortingOrder + 2, "S_PICK");
                pc.GetComponent<CharController>().LeftHand.container.transform.GetChild(0).eulerAngles = Vector3.zero;
                pc.GetComponent<CharController>().LeftHand.container.Discard(pc.GetComponent<CharController>().LeftHand.container.transform.GetChild(0).GetComponent<PickController>());
            }
            pc.GetComponent<CharController>().LeftHand.container.gameObject.SetActive(false);
            pc.GetComponent<CharController>().Feet.container.gameObject.SetActive(false);
            // The right hand is turned on only if it was off.
            if (!pc.GetComponent<CharController>().RightHand.container.gameObject.activeSelf)
                pc.GetComponent<CharController>().RightHand.container.gameObject.SetActive(true);
        }

        void HandleRemovedObject(PickController pc)
        {
            pc.GetComponent<CharController>().LeftHand.container.gameObject.SetActive(true);
            pc.GetComponent<CharController>().Feet.container.gameObject.SetActive(true);
        }
    }
}
