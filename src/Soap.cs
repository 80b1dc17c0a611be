/*
 * Lathers a character. While the soap is dragged, a zero-length probe at its position looks for an
 * object with a CharController. On first contact it starts the soap particles, matched to the soap
 * sprite's sorting order and layer, and starts a repeating sound. Losing the character or
 * releasing the mouse stops both and clears active, so the next contact starts them again.
 */
using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// Soap.
	/// </summary>
    public class Soap:MonoBehaviour
    {
		/// <summary>
		/// The ray cast filter.
		/// </summary>
        public LayerMask rayCastFilter;
		/// <summary>
		/// The sound to play.
		/// </summary>
		public AudioClip soundToPlay;
		/// <summary>
		/// The soap effect.
		/// </summary>
		public ParticleSystem soapEffect;
        private PickController pc;
        private Transform character;
        private bool active;
		private AudioController ac;
        private ParticleSystemRenderer psr;
        private SpriteRenderer sr;
        // Use this for initialization
        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;
            sr = GetComponentInChildren<SpriteRenderer>();
            psr = GetComponentInChildren<ParticleSystemRenderer>();
			ac = SoundManager.Instance.Init (SoundManager.SoundType.Effect, soundToPlay ? soundToPlay.name : "no sound", 1, true, transform, true);
        }

		/// <summary>
		/// Handles the mouse drag.
		/// </summary>
        void HandleMouseDrag()
        {
            RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, Vector2.down, 0, rayCastFilter);
            character = null;
            foreach(RaycastHit2D hit in hits){
                if(hit.transform != null && hit.transform.GetComponent<CharController>() != null)
                {
                    character = hit.transform.GetComponent<CharController>().transform;
                    break;
                }
            }
            // active keeps the sound loop and particles from restarting on every drag event while
            // the soap stays over the same character.
            if (character != null && !active) {
                Invoke ("PlaySound", 0);
                psr.sortingOrder = sr.sortingOrder;
                psr.sortingLayerID = sr.sortingLayerID;
                soapEffect.Play ();
                print (soapEffect.isPlaying);
                active = true;
            } else if (character == null) {
                // CancelInvoke with no name cancels every pending Invoke on this component, which
                // ends the PlaySound loop.
                CancelInvoke ();
                soapEffect.Stop ();
                active = false;
            }
        }

		/// <summary>
		/// Handles the mouse up.
		/// </summary>
        void HandleMouseUp()
        {
            CancelInvoke ();
            soapEffect.Stop ();
            active = false;
        }

		/// <summary>
		/// Plays the sound.
		/// </summary>
		void PlaySound(){
			SoundManager.Instance.Play (SoundManager.SoundType.Effect, soundToPlay ? soundToPlay.name : "no sound", 1, false, false, true, 0, null, false);
			// Rescheduling itself makes the sound repeat once per second until it is cancelled.
			Invoke ("PlaySound", 1);
		}
    }
}
