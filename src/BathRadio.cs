/*
 * Toggles a looping radio sound and the particle effects under this object each time its
 * PickController reports a mouse press. Start subscribes the press handler and gets a looping
 * AudioController from SoundManager. radioIsOn decides whether the next press turns everything on
 * or off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalmera
{
    public class BathRadio : MonoBehaviour
    {
        PickController pc;
        AudioController ac;
        bool radioIsOn;

        public AudioClip sound;

        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;

            ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound ? sound.name : "no sound", 1, true, transform, true);
        }

        void HandleMouseDown()
        {
            if (!radioIsOn)
            {
                // Passing true includes inactive children, which is needed because the off branch
                // deactivates every particle object.
                var particles = GetComponentsInChildren<ParticleSystem>(true);
                foreach (ParticleSystem p in particles)
                {
                    p.gameObject.SetActive(true);
                    p.Play();
                }
                ac.Play();
                radioIsOn = true;
            }
            else
            {
                var particles = GetComponentsInChildren<ParticleSystem>(true);
                foreach (ParticleSystem p in particles)
                {
                    p.Stop();
                    p.gameObject.SetActive(false);
                }
                ac.Stop();
                radioIsOn = false;
            }
        }
    }
}
