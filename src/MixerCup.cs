/*
 * Pours juice from a filled mixer into drinking cups. During a drag, RaycastAll at the spout point
 * finds the first DrinkingCup on the pick layer and tilts the mixer 10 degrees. If that cup is
 * unfilled, it is filled with currentDrink and counted. After cupsToFill pours, mixerIsFilled
 * becomes false, which hides the juice visual. Releasing levels the mixer and, once empty,
 * destroys any JuiceType object among its children.
 */
using UnityEngine;

namespace Zalmera {
    public class MixerCup : MonoBehaviour
    {
        public enum drinkTypes {BANANA, LIME, APPLE, BROCCOLI, CELERY };
        public drinkTypes currentDrink;
        public int cupsToFill;
        public AudioClip sound;
        /// <summary>
        /// The setter routes through emptyCup, so writing true resets the pour count and writing
        /// false hides the juice visual.
        /// </summary>
        public bool mixerIsFilled
        {
            get
            {
                return mixerCupIsFilled;
            }
            set
            {
                emptyCup(value);
            }
        }

        private bool mixerCupIsFilled;

        PickController pc;
        bool alreadyActivated;
        DrinkingCup drinkingCup;

        int cupsUsed;

        void Start()
        {

            pc = GetComponent<PickController>();

            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;
            alreadyActivated = false;
        }

        void emptyCup(bool filled)
        {
             mixerCupIsFilled = filled;
             if (!mixerCupIsFilled)
             {
                // Requires a Container among the children with at least one child of its own.
                GetComponentInChildren<Container>().transform.GetChild(0).gameObject.SetActive(false);
             }
             else
             {
                cupsUsed = 0;
             }
        }
        private void HandleMouseDrag()
        {
            // The offset (-0.371, 0.618) from the pivot marks the spout, and zero distance returns
            // only colliders overlapping that point.
            RaycastHit2D[] hit = Physics2D.RaycastAll(transform.position + new Vector3(-0.371f, 0.618f, 0), Vector2.down, 0.0f, InputManager.Instance.pickLayer);

            DrinkingCup hitCup = null;
            
            foreach (RaycastHit2D c in hit)
            {
                if(c.transform.GetComponent<DrinkingCup>() != null)
                {
                    hitCup = c.transform.GetComponent<DrinkingCup>(); 
                    break;
                }
            }


            if (hitCup != null && mixerIsFilled)
            {
                transform.localEulerAngles = new Vector3(0, 0, 10);
                // A cup stays under the spout over many drag frames, and isFilled makes it fill
                // and count just once.
                if (!hitCup.isFilled)
                {
                    hitCup.ChangeStage(currentDrink);

                    //Play spilling fruit sound
                    SoundManager.Instance.Play(SoundManager.SoundType.Effect, sound ? sound.name : "no sound", 1f, false, false, true, 0f, null, false);
                    CupConsume();
                }
            }
            else if(transform.localEulerAngles != Vector3.zero)
            {
                transform.localEulerAngles = Vector3.zero;
            }
        }
        private void HandleMouseUp()
        {
            transform.localEulerAngles = Vector3.zero;

            if (!mixerCupIsFilled && GetComponentInChildren<JuiceType>(true) != null)
            {
                Destroy(GetComponentInChildren<JuiceType>(true).gameObject);
            }
        }
        void CupConsume()
        {
            cupsUsed++;
            // Exact equality: with cupsToFill 3, the third pour gives 3 - 3 == 0 and empties the
            // mixer, while a cupsToFill of 0 or less is never reached by counting up.
            if(cupsToFill - cupsUsed == 0)
            {
                mixerIsFilled = false;
            }
        }
    }
}
