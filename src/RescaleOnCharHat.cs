/*
 * Sets this item's scale by character type when it is placed in a CharHat container, and resets it
 * to one when it is removed.
 */
using UnityEngine;

namespace Zalmera
{
    public class RescaleOnCharHat : MonoBehaviour
    {
        private PickController pc;
        public Vector3 newScaleForDad;
        public Vector3 newScaleForMom;
        public Vector3 newScaleForTeen;
        public Vector3 newScaleForKid;
        
        // Use this for initialization
        void Start()
        {
           
            pc = GetComponent<PickController>();
            pc.OnWasAccepted += HandleWasAccepted;
            pc.OnWasRemoved += HandleWasRemoved;
        }

        void HandleWasAccepted(Container con)
        {
            if (con.tagName == TagName.CharHat)
            {
                if (con.GetComponentInParent<CharController>() != null)
                {
                    // Teen boys and girls share one scale, and so do boys and girls; other types
                    // leave the scale unchanged.
                    if (con.GetComponentInParent<CharController>().CharType == CharController.CharacterType.DAD)
                    {
                        transform.localScale = newScaleForDad;
                    }
                    else if (con.GetComponentInParent<CharController>().CharType == CharController.CharacterType.MOM)
                    {
                        transform.localScale = newScaleForMom;
                    }
                    else if (con.GetComponentInParent<CharController>().CharType == CharController.CharacterType.TEENBOY || con.GetComponentInParent<CharController>().CharType == CharController.CharacterType.TEENGIRL)
                    {
                        transform.localScale = newScaleForTeen;
                    }
                    else if (con.GetComponentInParent<CharController>().CharType == CharController.CharacterType.BOY || con.GetComponentInParent<CharController>().CharType == CharController.CharacterType.GIRL)
                    {
                        transform.localScale = newScaleForKid;
                    }
                }
            }
        }

        void HandleWasRemoved(Container con)
        {
            // This resets on removal from any container, not only a hat.
            transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
