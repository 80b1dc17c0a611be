using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// Jacuzzi toggle.
	/// </summary>
    public class JacuzziToggle:MonoBehaviour
    {
        /// <summary>
        /// The off bubble s.
        /// </summary>
        public SpriteRenderer offBubbleS;
        /// <summary>
        /// The on bubble s.
        /// </summary>
        public SpriteRenderer onBubbleS;
        /// <summary>
        /// The onsr.
        /// </summary>
        public SpriteRenderer onSr;
        /// <summary>
        /// The sound.
        /// </summary>
        public AudioClip sound;
        /// <summary>
        /// The on on s.
        /// </summary>
        public Sprite onOnS;
        /// <summary>
        /// The off sr.
        /// </summary>
        public SpriteRenderer offSr;
        /// <summary>
        /// The on off s.
        /// </summary>
        public Sprite onOffS;
        private PickController pc;
        private AudioController ac;
        private Sprite offOnS;
        private Sprite offOffS;
        private bool on;

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;
            // The sprites set in the scene are kept as the off-state pair to restore when toggled
            // off.
            offOnS = onSr.sprite;
            offOffS = offSr.sprite;
            ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound ? sound.name : "no sound", 1, true, transform, true);
        }

        /// <summary>
        /// Handles the mouse down.
        /// </summary>
        void HandleMouseDown()
        {
            // Each click flips between on and off, swapping both bubble renderers, both sprites
            // and the looping sound.
            if (!on)
            {
                offBubbleS.enabled = false;
                onBubbleS.enabled = true;
                onSr.sprite = onOnS;
                offSr.sprite = onOffS;
                on = true;
                ac.Play();
            }
            else
            {
                offBubbleS.enabled = true;
                onBubbleS.enabled = false;
                onSr.sprite = offOnS;
                offSr.sprite = offOffS;
                on = false;
                ac.Stop();
            }
        }
    }
}
