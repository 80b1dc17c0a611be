/*
 * Slides a characters panel in and out through an Animator whose isVisible bool records its state,
 * and turns a separate Camera on while the panel shows. Awake publishes the component as the
 * static Instance, and Start turns the camera off at the end of the first frame. Showing through
 * ShowOrHide schedules ShowOrHide again five seconds later so the panel hides itself. Drag pushes
 * that deadline back, and Hide cancels it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Zalmera
{
    public class UICharactersPanel : MonoBehaviour
    {
        public static UICharactersPanel Instance;

        public Animator anim;

        public Transform Camera;

        public UnityEvent onShow;
        public UnityEvent onHide;

        void Awake ()
        {
            Instance = this;
        }

        private IEnumerator wait (float time)
        {
            yield return new WaitForSeconds (time);
            if (onShow != null)
                onShow.Invoke ();
        }

        IEnumerator waitForDisable ()
        {
            yield return new WaitForEndOfFrame ();
            Camera.gameObject.SetActive (false);
        }

        void Start ()
        {
            StartCoroutine ("waitForDisable");
        }

        public void Drag ()
        {
            CancelInvoke ("ShowOrHide");
            Invoke ("ShowOrHide", 5);
        }

        public void ShowOrHide ()
        {
            CancelInvoke ("ShowOrHide");
            if (!anim.GetBool ("isVisible")) {
                Camera.gameObject.SetActive (true);
                // The delay is the length of the animator state that is current before "show"
                // plays; after that delay onShow fires.
                StartCoroutine (wait (anim.GetCurrentAnimatorStateInfo (0).length));
                anim.Play ("show");
                anim.SetBool ("isVisible", true);
                Invoke ("ShowOrHide", 5);
            } else {
                Camera.gameObject.SetActive (false); 
                if (onHide != null)
                    onHide.Invoke ();
                anim.SetBool ("isVisible", false);
            }
      
        }

        public void Show ()
        {
            Camera.gameObject.SetActive (true);
            anim.Play ("show");
            anim.SetBool ("isVisible", true);
        }

        public void Hide ()
        {
            // The pending automatic toggle is cancelled so it cannot reopen or re-close the panel
            // later.
            CancelInvoke ("ShowOrHide");
            Camera.gameObject.SetActive (false);
            anim.Play ("hide");
            anim.SetBool ("isVisible", false);
        }
    }
}
