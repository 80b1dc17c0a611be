using UnityEngine;
using System.Collections;

namespace Zalmera
{
	/// <summary>
	/// Bubbles sort update.
	/// </summary>
    public class BubblesSortUpdate : MonoBehaviour
    {
		/// <summary>
		/// The destruct timer.
		/// </summary>
        public float selfDestroyTimer;
        private SpriteRenderer sr;
        private PickController charPc;
        private ParticleSystemRenderer psr;
        private bool emissionIsStopped;
		/// <summary>
		/// The sound.
		/// </summary>
		public AudioClip sound;
		/// <summary>
		/// The AC.
		/// </summary>
		public  AudioController ac { get; set;} 

        // different colors for color of bubbles
        public enum colorType
        {
            BLUE, YELLOW, PINK, PURPLE, GREEN, ORANGE
        };
		/// <summary>
		/// The color.
		/// </summary>
		public colorType color;

        // Use this for initialization
        void Start()
        {
            // The bubbles shut themselves down after selfDestroyTimer seconds.
            StartCoroutine(ShutDownEmitorsAfterXsec());
            charPc = GetComponentInParent<CharController>().transform.GetComponent<PickController>();
            charPc.OnMouseDrag += HandleMouseDrag;
            // Mouse up reuses the drag handler so sorting also updates on release.
            charPc.OnMouseUp += HandleMouseDrag;
            sr = transform.parent.GetComponentInChildren<SpriteRenderer>();
            psr = GetComponent<ParticleSystemRenderer>();
            psr.sortingOrder = sr.sortingOrder;
        }

        private void OnEnable()
        {
            StartCoroutine(ShutDownEmitorsAfterXsec());
            // If emission had stopped when disabled, shutdown resumes on re-enable because
            // coroutines end when the object is disabled.
            if (emissionIsStopped)
            {
                StartCoroutine(ShutDownEmitors());
            }
        }
        private void OnDisable()
        {
            if (GetComponent<ParticleSystem>().isStopped)
            {
                emissionIsStopped = true;
            }
        }

        private void OnDestroy()
        {
            // Unsubscribing stops the character's events from reaching this destroyed component.
            charPc.OnMouseDrag -= HandleMouseDrag;
            charPc.OnMouseUp -= HandleMouseDrag;
        }

		/// <summary>
		/// Handles the mouse drag.
		/// </summary>
        private void HandleMouseDrag()
        {
            psr.sortingOrder = sr.sortingOrder;
            psr.sortingLayerID = sr.sortingLayerID;
        }

		/// <summary>
		/// Shuts down the emitors after x sec.
		/// </summary>
		/// <returns>The emitors after xsec.</returns>
        IEnumerator ShutDownEmitorsAfterXsec()
        {
            yield return new WaitForSeconds(selfDestroyTimer);
            StartCoroutine(ShutDownEmitors());
        }

		/// <summary>
		/// Shuts down the emitors.
		/// </summary>
		/// <returns>The emitors.</returns>
        IEnumerator ShutDownEmitors()
        {
			GetComponent<ParticleSystem>().Stop();
            // Waits one particle lifetime so particles already emitted can fade before
            // destruction.
            yield return new WaitForSeconds(GetComponent<ParticleSystem>().startLifetime);
			// Assumes ac was set, by StartEmiting or by its setter.
			ac.Stop();
			Destroy(ac.gameObject);
			Destroy(gameObject);        
		}

		/// <summary>
		/// Clears the on water.
		/// </summary>
		public void ClearOnWater(){
			// A lifetime of 2 shortens the wait in ShutDownEmitors before destruction.
			GetComponent<ParticleSystem>().startLifetime = 2; // speed up disappear time
			StartCoroutine(ShutDownEmitors());
		}

		/// <summary>
		/// Starts the emiting.
		/// </summary>
		public void StartEmiting(){
			// An existing controller is reused with this clip; otherwise a looping one is created
			// under the parent.
			if(ac != null)
				ac.SoundClip = sound;
			else
				ac = SoundManager.Instance.Init (SoundManager.SoundType.Effect, sound ? sound.name : "no sound", 1, true, transform.parent, true);
			ac.Play ();
		}
    }
}
