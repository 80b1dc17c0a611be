/*
 * Swaps a character's hair for a substitute hair sprite while this item sits in a CharHat
 * container, and swaps it back when the item is removed.
 */
using UnityEngine;

namespace Zalmera
{
    public class HideHair : MonoBehaviour
    {
        private PickController pc;

        // Use this for initialization
        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnWasAccepted += HandleWasAccepted;
            pc.OnWasRemoved += HandleWasRemoved;
        }

        /// <summary>
        /// Only a CharHat container with a CharController above it is handled, and the hair
        /// container must have a child sprite.
        /// </summary>
        void HandleWasAccepted(Container con)
        {
            if (con.tagName == TagName.CharHat)
            {
                if (con.GetComponentInParent<CharController>() != null)
                {
                    con.GetComponentInParent<CharController>().Hair.container.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
                    // The substitute sprite is the HeadChilds.hairWhileHatIsOn on the hair
                    // container's parent; it takes the real hair's color so the hair shade stays
                    // the same under the hat.
                    con.GetComponentInParent<CharController>().Hair.container.transform.parent.GetComponent<HeadChilds>().hairWhileHatIsOn.GetComponent<SpriteRenderer>().color = con.GetComponentInParent<CharController>().Hair.container.transform.GetChild(0).GetComponent<SpriteRenderer>().color;
                    con.GetComponentInParent<CharController>().Hair.container.transform.parent.GetComponent<HeadChilds>().hairWhileHatIsOn.GetComponent<SpriteRenderer>().enabled = true;
                }
            }
        }

        void HandleWasRemoved(Container con)
        {
            if (con.tagName == TagName.CharHat)
            {
                if (con.GetComponentInParent<CharController>() != null)
                {
                    con.GetComponentInParent<CharController>().Hair.container.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
                    con.GetComponentInParent<CharController>().Hair.container.transform.parent.GetComponent<HeadChilds>().hairWhileHatIsOn.GetComponent<SpriteRenderer>().enabled = false;
                }
            }
        }
    }
}
