/*
 * Toggles a light on and off each time the object's PickController reports a press, showing or
 * hiding a child sprite and playing the matching on or off sound.
 */
using UnityEngine;

namespace Zalmera
{
    public class LightBulb : MonoBehaviour
    {
        PickController pc;
        SpriteRenderer sr;
        bool lightOn;
        public AudioClip onSound;
        public AudioClip offSound;
        void Start()
        {
            pc = GetComponent<PickController>();
            sr = GetComponentInChildren<SpriteRenderer>();
            pc.OnMouseDown += HandleMouseDown;
            // The light starts off, so the first press turns it on.
            lightOn = false;
            sr.enabled = false;
        }

        void HandleMouseDown()
        {
            if(!lightOn)
            {
                sr.enabled = true;
                lightOn = true;
                // A missing clip is sent as the name "no sound" instead of failing on null.
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, onSound ? onSound.name : "no sound");
            }
            else
            {
                sr.enabled = false;
                lightOn = false;
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, offSound ? offSound.name : "no sound");
            }
        }

    }
}
