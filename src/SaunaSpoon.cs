using UnityEngine;
using System.Collections;

namespace Zalmera
{
	/// <summary>
	/// Sauna spoon.
	/// </summary>
    public class SaunaSpoon:MonoBehaviour
    {
		/// <summary>
		/// The full spoon.
		/// </summary>
        public SpriteRenderer fullSpoon;
		/// <summary>
		/// The sauna smoke.
		/// </summary>
        public ParticleSystem saunaSmoke;
		/// <summary>
		/// The burst sauna smoke.
		/// </summary>
        public ParticleSystem burstSaunaSmoke;
		/// <summary>
		/// The thermometer.
		/// </summary>
        public Transform Thermometer;
		/// <summary>
		/// The sound of pouring the water in thing.
		/// </summary>
        public AudioClip soundFill;
		/// <summary>
		/// The sound of splashing the water on the hot stones.
		/// </summary>
        public AudioClip soundSpill;

        private PickController pc;
        private float Temp = 120;
        private float alphaNr;
        private bool spoonIsFull;
        private bool alreadyCalled;
        private bool soundPlayed;
        // Use this for initialization
        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDragCollHit += HandleMouseDragCollHit;
            pc.OnMouseDragNoCollHit += HandleMouseDragNoCollHit;
            saunaSmoke.Play();
            // Temp starts at 120, and Update writes it straight into the thermometer angle.
            Thermometer.eulerAngles -= new Vector3(0, 0, Temp);
        }

        // Update is called once per frame
        void Update()
        {
            // Temp rises by 0.1 per frame, so the rate depends on frame rate; it stops once it
            // passes 120.
            if (Temp <= 120)
            {
                Temp += 0.1f;
                Thermometer.eulerAngles = new Vector3(0, 0, Temp);
            }
        }

		/// <summary>
		/// Handles the mouse drag coll hit.
		/// </summary>
		/// <param name="con">The container the picked object is colliding with.</param>
        void HandleMouseDragCollHit(Container con)
        {
            if (con.tagName == TagName.SaunaBucket && !spoonIsFull && !alreadyCalled)
            {
                // Holding over the bucket for 0.3 s fills the spoon once per visit; leaving
                // earlier cancels it.
                alreadyCalled = true;
                Invoke("TimedFadeIn", 0.3f);
            }

            if (con.tagName == TagName.SaunaStones && spoonIsFull && !alreadyCalled)
            {
                // The flag allows one pour per visit to the stones until the spoon leaves all
                // containers.
                alreadyCalled = true;
                Invoke("TimedFadeOut", 0.3f);
            }
        }

		/// <summary>
		/// Handles the mouse drag non coll hit.
		/// </summary>
        void HandleMouseDragNoCollHit()
        {
            CancelInvoke("TimedFadeIn");
            CancelInvoke("TimedFadeOut");
            alreadyCalled = false;
            soundPlayed = false;
        }

		/// <summary>
		/// The fading sprite in.
		/// </summary>
        void TimedFadeIn()
        {
            StartCoroutine(WaterFade(true));

            if (!soundPlayed)
            {
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, soundFill ? soundFill.name : "no sound", 1, false, false, true, 0, null, false);
                soundPlayed = true;
            }
        }

		/// <summary>
		/// The fading the sprite out.
		/// </summary>
        void TimedFadeOut()
        {
            StartCoroutine(WaterFade(false));
            burstSaunaSmoke.Play();
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, soundSpill ? soundSpill.name : "no sound", 1, false, false, true, 0, null, false);
            // Each pour lowers Temp by 30, e.g. 120 to 90; values between -90 and -120 are clamped
            // to -120.
            if (Temp > -90)
            {
                Temp -= 30;
            }

            if (Temp < -90 && Temp > -120)
            {
                Temp = -120;
            }
        }

		/// <summary>
		/// Waters the fade.
		/// </summary>
		/// <returns>yield return enumerator.</returns>
		/// <param name="fadeIn">If set to <c>true</c> fade in.</param>
        IEnumerator WaterFade(bool fadeIn)
        {
            // The fade runs for one second of game time, stepping alpha by 0.1 each frame, then
            // snaps to exactly 1 or 0.
            var endTime = Time.time + 1.0f;
            while (Time.time <= endTime)
            {
                fullSpoon.color = new Color(1f, 1f, 1f, alphaNr);
                if (fadeIn)
                {
                    alphaNr += 0.1f;
                }
                else
                {
                    alphaNr -= 0.1f;
                }

                yield return null;
            }

            if (fadeIn)
            {
                alphaNr = 1;
                // The spoon only counts as full after the fade completes, so pouring needs the
                // full second first.
                spoonIsFull = true;
            }
            else
            {
                alphaNr = 0;
                spoonIsFull = false;
            }
            fullSpoon.color = new Color(1f, 1f, 1f, alphaNr);
        }
    }
}
