/*
 * Shows turnedOnSprite while the device is held in a character's hand and returns to the sprite it
 * started with as soon as it is removed from any container.
 */
using UnityEngine;

namespace Zalmera
{
    public class Ipad : MonoBehaviour
    {
        PickController pc;
        Sprite turnedOffSprite;
        public Sprite turnedOnSprite;

        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnWasAccepted += HandleWasAccepted;
            pc.OnWasRemoved += HandleWasRemoved;
            turnedOffSprite = GetComponentInChildren<SpriteRenderer>().sprite;
        }

        void HandleWasAccepted (Container con)
        {
            // Only the left and right hand containers switch the screen on; other containers leave
            // it off.
            if (con.tagName == TagName.CharHandL || con.tagName == TagName.CharHandR)
            {
                GetComponentInChildren<SpriteRenderer>().sprite = turnedOnSprite;
            }
        }

        void HandleWasRemoved (Container con)
        {
            GetComponentInChildren<SpriteRenderer>().sprite = turnedOffSprite;
        }
    }
}
