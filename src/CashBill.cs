/*
 * Swaps the bill's child sprite as it is handled. The sprite found at Start is shown while it is
 * held and onFloorSprite after release. The held sprite comes back when a character hand container
 * accepts the bill.
 */
using UnityEngine;
namespace Zalmera
{
    public class CashBill : MonoBehaviour {

        private PickController pc;
        private Sprite onHandSprite;
        public Sprite onFloorSprite;

        // Use this for initialization
        void Start () {
            pc = GetComponent<PickController>();
            // The first child SpriteRenderer's sprite at Start becomes the held sprite, so the
            // object must start out showing it.
            onHandSprite = GetComponentInChildren<SpriteRenderer>().sprite;

            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseUp += HandleMouseUp;
            pc.OnWasAccepted += HandleWasAccepted;
        }

        private void HandleMouseDown()
        {
            GetComponentInChildren<SpriteRenderer>().sprite = onHandSprite;
        }

        private void HandleMouseUp()
        {
            GetComponentInChildren<SpriteRenderer>().sprite = onFloorSprite;
        }

        private void HandleWasAccepted(Container con)
        {
            if(con.tagName == TagName.CharHandL || con.tagName == TagName.CharHandR)
            {
                GetComponentInChildren<SpriteRenderer>().sprite = onHandSprite;
            }
        }
    }
}
