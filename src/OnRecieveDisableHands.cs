/*
 * While this container holds a character, that character's hands are emptied and their containers
 * switched off, and the removal event turns them on again. Only the last character received is
 * remembered.
 */
using UnityEngine;

using Zalmera;

namespace Zalmera
{
    public class OnRecieveDisableHands : MonoBehaviour
    {
        private Container con;
        private CharController currentChar;
        
        // Use this for initialization
        private void Start()
        {
            con = GetComponent<Container>();
            con.OnReceivedObject += HandleReceivedObject;
            con.OnRemovedObject += HandleRemovedObject;
        }


        private void HandleReceivedObject(PickController pc)
        {
            if (pc.transform.GetComponent<CharController>() != null)
            {

                currentChar = pc.transform.GetComponent<CharController>();
                if (currentChar.LeftHand.container.transform.childCount != 0)
                {
                    // Each held item's rotation is zeroed before it is discarded from the hand.
                    currentChar.LeftHand.container.transform.GetChild(0).eulerAngles = Vector3.zero;
                    currentChar.LeftHand.container.Discard(currentChar.LeftHand.container.transform.GetChild(0).GetComponent<PickController>());
                    print("RightHand");
                }

                if (currentChar.RightHand.container.transform.childCount != 0)
                {
                    currentChar.RightHand.container.transform.GetChild(0).eulerAngles = Vector3.zero;
                    currentChar.RightHand.container.Discard(currentChar.RightHand.container.transform.GetChild(0).GetComponent<PickController>());
                    print("RightHand");
                }

                currentChar.LeftHand.container.gameObject.SetActive(false);
                currentChar.RightHand.container.gameObject.SetActive(false);
            }
        }


        private void HandleRemovedObject(PickController pc)
        {
            // Any removal switches the remembered character's hands back on, and clearing
            // currentChar means a second removal does nothing.
            if (currentChar != null)
            {
                currentChar.LeftHand.container.gameObject.SetActive(true);
                currentChar.RightHand.container.gameObject.SetActive(true);
                currentChar = null;
            }
            
        }
    }
}
