/*
 * Drives a two-tap faucet. A press on either tap's PickController turns that handle through a full
 * turn over several frames and starts or stops the shared water particles and looping sound.
 * Closing either tap also closes the other, so both end off together. While water runs, opening a
 * tap or placing a character in charContainer schedules WashMakeUp one second later. WashMakeUp
 * fades out and destroys the mask on the character, and removing the character cancels the pending
 * call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zalmera
{
    public class Fauchet : MonoBehaviour
    {
        public SpriteRenderer hotFaucet;
        public SpriteRenderer coldFaucet;

        public ParticleSystem waterEffect;

        public AudioClip sound;

        public Container charContainer;

        PickController pcHot;
        PickController pcCold;

        AudioController ac;

        /// <summary>
        /// Each flag is true while that handle's rotation coroutine runs, and presses on that tap
        /// are ignored until it ends.
        /// </summary>
        bool hotRotating;
        bool coldRotating;

        GameObject mask;

        public bool hotWaterOn { get; set; }
        public bool coldWaterOn { get; set; }

        float alphaNr;

        void Start()
        {
            // The PickController sits on the parent of each faucet sprite, so presses are caught
            // there.
            pcHot = hotFaucet.transform.parent.GetComponent<PickController>();
            pcCold = coldFaucet.transform.parent.GetComponent<PickController>();

            pcHot.OnMouseDown += HotHandleMouseDown;
            pcCold.OnMouseDown += ColdHandleMouseDown;

            charContainer.OnReceivedObject += CharHandleReceivedObject;
            charContainer.OnRemovedObject += CharHandleRemovedObject;

            ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound ? sound.name : "no sound", 1, true, transform, true);

            hotWaterOn = false;
            coldWaterOn = false;
        }

        void HotHandleMouseDown ()
        {  
            if (!hotRotating)
            {
                if (!hotWaterOn)
                {
                    // The angle is an absolute target z: 360 turns the handle one full turn
                    // forward, and -360 one turn back.
                    StartCoroutine(OpenAndClose(hotFaucet.transform, 360));
                    waterEffect.Play();

                    ac.Play();

                    // Invoke looks the method up by name, so WashMakeUp must keep this exact name.
                    Invoke("WashMakeUp", 1f);

                    hotWaterOn = true;
                }
                else
                {
                    StartCoroutine(OpenAndClose(hotFaucet.transform, -360));
                    waterEffect.Stop();

                    ac.Stop();

                    hotWaterOn = false;

                    if (coldWaterOn)
                    {
                        StartCoroutine(OpenAndClose(coldFaucet.transform, -360));
                        waterEffect.Stop();

                        coldWaterOn = false;
                    }
                }
            }
        }

        void ColdHandleMouseDown ()
        {
            if (!coldRotating)
            {
                if (!coldWaterOn)
                {
                    StartCoroutine(OpenAndClose(coldFaucet.transform, 360));
                    waterEffect.Play();

                    ac.Play();
                    Invoke("WashMakeUp", 1f);

                    coldWaterOn = true;
                }
                else
                {
                    StartCoroutine(OpenAndClose(coldFaucet.transform, -360));
                    waterEffect.Stop();

                    ac.Stop();

                    coldWaterOn = false;

                    if (hotWaterOn)
                    {
                        StartCoroutine(OpenAndClose(hotFaucet.transform, -360));
                        waterEffect.Stop();

                        hotWaterOn = false;
                    }
                }
            }
        }

        void CharHandleReceivedObject(PickController pc)
        {
            if (hotWaterOn || coldWaterOn)
            {
                Invoke("WashMakeUp", 1f);
            }
        }

        void CharHandleRemovedObject(PickController pc)
        {
            // With no arguments CancelInvoke cancels every pending Invoke on this component,
            // including a scheduled WashMakeUp.
            CancelInvoke();
        }

        IEnumerator OpenAndClose (Transform faucet, float rotationAngle)
        {
            // Any transform other than the hot faucet's is treated as the cold one.
            if (faucet == hotFaucet.transform)
                hotRotating = true;
            else
                coldRotating = true;

            Vector3 from = faucet.eulerAngles;
            Vector3 to = new Vector3(faucet.eulerAngles.x, faucet.eulerAngles.y, rotationAngle);

            float count = 0f;

            // count grows by 0.07 a frame, so the turn takes 15 frames. After 14 steps it is 0.98,
            // and the last step reaches 1.05, which Lerp clamps to the target.
            while (count <= 1f)
            {
                count += 0.07f;
                faucet.eulerAngles = Vector3.Lerp(from, to, count);
                yield return null;
            }

            if (faucet == hotFaucet.transform)
                hotRotating = false;
            else
                coldRotating = false;
        }

        public void WashMakeUp ()
        {
            // A second wash restarts the fade instead of running another on the same mask.
            StopCoroutine("MaskFadeOut");
            StartCoroutine("MaskFadeOut");
        }

        IEnumerator MaskFadeOut()
        {
            if (!charContainer.IsEmpty)
            {
                // If several CharMask containers hold something, the last one found supplies the
                // mask.
                foreach (var con in charContainer.GetComponentsInChildren<Container>())
                {
                    if (con.tagName == TagName.CharMask && !con.IsEmpty)
                    {
                        mask = con.transform.GetChild(0).gameObject;
                    }
                }
            }
            if (mask != null)
            {
                // The loop runs for two seconds of game time, but alpha drops by 0.05 each frame.
                // At 60 fps it reaches zero after 20 frames and keeps falling until the time is
                // up. The lines after the loop then set it to exactly 0 and destroy the mask.
                var endTime = Time.time + 2f;
                alphaNr = 1f;
                while (Time.time <= endTime)
                {
                    mask.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, alphaNr);
                    alphaNr -= 0.05f;
                    yield return null;
                }
                alphaNr = 0;
                mask.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, alphaNr);
                Destroy(mask);
            }
        }
    }
}
