/*
 * Switches an object between two animations on each click, using closed to remember which one
 * played last. Start hooks PickController's mouse-down and sets up both sound controllers in
 * advance. When loopTheSound is set, it passes extra arguments, including this transform. Each
 * click plays the other animation, stops the other sound and starts the matching one.
 */
using UnityEngine;
using Zalmera;

namespace Zalmera
{
	public class ToggleAnimation : MonoBehaviour
	{
		private PickController pc;
        private AudioController ac1, ac2;

        /// <summary>
        /// While true, the next click plays AnimatinName1 with sound1 and sets this to false; the
        /// click after that plays AnimatinName2 with sound2.
        /// </summary>
        public bool closed = true;

        public Animator Anim;

        public string AnimatinName1;
        public string AnimatinName2;

        public bool loopTheSound;

        public AudioClip sound1;
        public AudioClip sound2;

        void Start()
		{
			pc = GetComponent<PickController>();

            // Falls back to the Animator on this object when none is set in the inspector.
            if (Anim == null)
            {
                Anim = GetComponent<Animator>();
            }

            pc.OnMouseDown += HandleMouseDown;

            if (loopTheSound)
            {
                ac1 = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound1 ? sound1.name : "no sound", 1f, true, transform, true);
                ac2 = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound2 ? sound2.name : "no sound", 1f, true, transform, true);
            }
            else
            {
                ac1 = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound1 ? sound1.name : "no sound");
                ac2 = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound2 ? sound2.name : "no sound");
            }

        }

        private void HandleMouseDown()
        {
            if (closed)
            {
                closed = false;
                Anim.Play(AnimatinName1);

                // The other sound stops before this one starts, so the two clips are not heard
                // together.
                if (ac2 != null)
                {
                    ac2.Stop();
                }

                ac1.Play();
            }
            else
            {
                closed = true;
                Anim.Play(AnimatinName2);

                if (ac1 != null)
                {
                    ac1.Stop();
                }

                ac2.Play();
            }
        }
    }
}
