/*
 * Shows the SpriteRenderer on this object briefly at random intervals, and keeps it shown while
 * the parent character is in the sleeping stance. Each Blinking call enables it and schedules
 * StopBlink 0.2 seconds later. Enabling the object starts the repeating timer and disabling stops
 * it. Stance changes from the parent CharController restart or cancel the timer.
 */
using UnityEngine;

namespace Zalmera
{
    public class EyeBlinking : MonoBehaviour
    {

        CharController cc;

        void Start() 
        {
            cc = GetComponentInParent<CharController>();
            // Without a CharController parent the object still blinks; only the sleep handling is
            // skipped.
            if (cc != null) cc.OnChangeState += HandleOnStateChange;
            
        }

        void HandleOnStateChange(CharController.StanceTypes stanceType)
        {
            if (stanceType == CharController.StanceTypes.SLEEPING)
            {
                CancelInvoke("Blinking");
                GetComponent<SpriteRenderer>().enabled = true;
            }
            else
            {
                GetComponent<SpriteRenderer>().enabled = false;
                // The integer Range overload excludes its max: first blink after 5 to 9 seconds,
                // then every 10 to 12. The earlier invoke is cancelled so timers do not stack.
                CancelInvoke("Blinking");
                InvokeRepeating("Blinking", UnityEngine.Random.Range(5, 10), UnityEngine.Random.Range(10, 13));
            }
        }


        void OnEnable()
        {
            GetComponent<SpriteRenderer>().enabled = false;
            // This starts the timer without cancelling first. OnDisable clears it, so each enable
            // begins from a single fresh schedule.
            InvokeRepeating("Blinking", UnityEngine.Random.Range(5, 10), UnityEngine.Random.Range(10, 13));
        }

        void OnDisable()
        {
            CancelInvoke("Blinking");
        }

        void Blinking()
        {
            GetComponent<SpriteRenderer>().enabled = true;
            Invoke("StopBlink", 0.2f);
        }

        void StopBlink()
        {
            GetComponent<SpriteRenderer>().enabled = false;
        }
    }
}
