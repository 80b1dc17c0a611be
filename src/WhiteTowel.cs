/*
 * Dries a character with a towel. While the towel is dragged, a point probe at its position plus
 * offset looks for a CharController. On contact the towel shows its unfolded sprite, tilts and
 * starts its AudioController. With no character, or on mouse up, it goes back to the folded sprite
 * captured in Start, lies flat and stops the sound.
 */
using UnityEngine;


namespace Zalmera
{
	/// <summary>
	/// Whitetowel.
	/// </summary>
    public class WhiteTowel:MonoBehaviour
    {
        /// <summary>
        /// The offset.
        /// </summary>
        public Vector2 offset;
        /// <summary>
        /// The ray cast filter.
        /// </summary>
        public LayerMask rayCastFilter;
        /// <summary>
        /// The unfolded towel sprite.
        /// </summary>

        public Sprite unFoldedTowel;
        /// <summary>
        /// The sound to play.
        /// </summary>
        public AudioClip soundToPlay;

        private PickController pc;
        private SpriteRenderer sr;
        private Transform character;
        private bool active;
        private Sprite foldedTowel;
        private AudioController ac;

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start()
        {
            pc = GetComponent<PickController>();
            sr = GetComponentInChildren<SpriteRenderer>();

            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;
            // The sprite present at start is taken as the folded look that every reset returns to.
            foldedTowel = sr.sprite;
            ac = SoundManager.Instance.Init (SoundManager.SoundType.Effect, soundToPlay ? soundToPlay.name : "no sound", 1, true, transform, true);
        }

        /// <summary>
        /// Handles the mouse drag.
        /// </summary>
        private void HandleMouseDrag()
        {
            RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position + new Vector3(offset.x,offset.y,0), Vector2.down, 0, rayCastFilter);
            character = null;
            foreach(RaycastHit2D hit in hits){

                if (hit.transform != null && hit.transform.GetComponent<CharController>() != null) {
                    character = hit.transform.GetComponent<CharController> ().transform;
                    break;
                }
            }

            // active makes the switch and ac.Play happen once per contact rather than on each drag
            // event.
            if (character != null && !active) {
                sr.sprite = unFoldedTowel;
                // Angles are set outright: 20 degrees about z when open and 0 on reset, so any
                // earlier rotation of the towel is not restored.
                transform.eulerAngles = new Vector3 (0, 0, 20);
                ac.Play ();
                active = true;
            } else if (character == null) {
                sr.sprite = foldedTowel;
                transform.eulerAngles = new Vector3 (0, 0, 0);
                ac.Stop ();
                active = false;
            }
        }

        /// <summary>
        /// Handles the mouse up.
        /// </summary>
        private void HandleMouseUp()
        {
            sr.sprite = foldedTowel;
            transform.eulerAngles = new Vector3 (0, 0, 0);
            ac.Stop ();
            active = false;
        }
    }
}
