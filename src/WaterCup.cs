using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Zalmera
{
    /// <summary>
    /// Shows a full cup by fading the fullCup sprite's alpha from 0 to 1. The checks below rely on
    /// alphaNr being exactly 1 when the cup is full and 0 when it is empty.
    /// </summary>
    public class WaterCup : MonoBehaviour
    {
        /*
        This script is for the water cup. The cup will not rotate but instead will fade IN to show the filled cup.
        After 0.5 seconds at the water automat the cup starts filling, which takes 1 second.
        When the filled cup is held at the character's mouth for 0.5 seconds, the cup will fade OUT to show the empty cup.

        */
        private PickController pc;
        private bool alreadyCalled;
        private bool alreadyDrinked;
        private float alphaNr;
        private Container waterContainer;
        public SpriteRenderer fullCup;
        public AudioClip sound;

        void Start()
        {
            //Get the PickController component
            pc = GetComponent<PickController>();

            //Subscribe to PickController
            pc.OnMouseDragCollHit += HandleMouseDragCollHit;
            pc.OnMouseDragNoCollHit += HandleMouseDragNoCollHit;
            //If the player lets go of this cup, the Action HandleMouseUp will be called
            pc.OnMouseUp += HandleMouseUp;
        }

        private void HandleMouseDragCollHit(Container con)
        {
            //If the player drags the water cup over the water automat
            if (con.tagName == TagName.WaterAutomat)
            {
                waterContainer = con;
                // Snaps the cup 0.2 units above the automat for as long as it is dragged over it.
                transform.position = new Vector3(con.transform.position.x, con.transform.position.y + 0.2f, con.transform.position.z);
                //Basically a countdown wich will last for 0.5 seconds before the cup starts filling.
                if (!alreadyCalled && alphaNr == 0)
                {
                    // This is set before the Invoke so that later drag frames over the automat do
                    // not queue more fills.
                    alreadyCalled = true;
                    con.GetComponent<WaterAutomat>().PlayWater(true);
                    //Waits for 0.5 seconds before calling the timedStart action
                    Invoke("timedStart", 0.5f);
                }
                // Once the cup is full, the water sound is stopped even while the cup stays over
                // the automat.
                if (alphaNr == 1)
                {
                    waterContainer.GetComponent<WaterAutomat>().PlayWater(false);
                }
            }
            //If the player drags the drinkable water cup above the male/female character, the cup will be emptied and thus indicating
            //that the cup is drinkable/drank
            if (con.tagName == TagName.CharMouth && !alreadyDrinked && alphaNr == 1)
            {
                // Set at once so that only one drink is queued while the cup stays at the mouth.
                alreadyDrinked = true;
                //Waits for 0.5 seconds before calling the timedDrink method/action
                Invoke("timedDrink", 0.5f);
            }
        }

        private void HandleMouseDragNoCollHit()
        {
            //Cancels the pending countdowns and resets the flags so that starting the drag again starts a new countdown
            if (waterContainer != null)
            {
                alreadyCalled = false;
                alreadyDrinked = false;
                waterContainer.GetComponent<WaterAutomat>().PlayWater(false);
                // This only cancels a pending Invoke. A WaterFade that has already started keeps
                // running, and no other starts until the cup is empty again.
                CancelInvoke("timedStart");
                CancelInvoke("timedDrink");
            }

        }
        private void HandleMouseUp()
        {
            //Cancels the pending countdowns and resets the flags so that starting the drag again starts a new countdown
            if (waterContainer != null)
            {
                alreadyCalled = false;
                alreadyDrinked = false;
                waterContainer.GetComponent<WaterAutomat>().PlayWater(false);
                CancelInvoke("timedStart");
                CancelInvoke("timedDrink");
            }
        }

        private void timedStart()
        {
            //Starts IEnumerator WaterFade
            StartCoroutine(WaterFade());
        }
        private void timedDrink()
        {
            //Sets the alpha property of the color of the full cup sprite to 0, which will make this sprite invisible, thus making the cup an empty cup.
            alphaNr = 0f;
            // Putting alphaNr back to 0 lets the cup be filled again.
            fullCup.color = new Color(1, 1, 1, alphaNr);
            //If the sound is given then that sound will be played, otherwise the "no sound" entry is requested.

            SoundManager.Instance.Play(SoundManager.SoundType.Effect, sound ? sound.name : "no sound", 1f, false, false, true, 0f, null, false);
                
            
        }

        IEnumerator WaterFade()
        {
            // Alpha rises by 0.07 per frame for one second. At 60 fps it passes 1 after 15 frames
            // (15 × 0.07 = 1.05).
            float endTime = Time.time + 1f;
            while (Time.time <= endTime)
            {
                fullCup.color = new Color(1, 1, 1, alphaNr);
                alphaNr += 0.07f;
                yield return null;
            }
            // Forced to exactly 1 because the 0.07 steps never land on 1, and the == 1 checks need
            // it.
            alphaNr = 1;
            fullCup.color = new Color(1, 1, 1, alphaNr);
        }
    }
}
