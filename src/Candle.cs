/*
 * Swaps a candle between a lit sprite and the sprite it started with on each PickController press,
 * playing the matching on or off effect sound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalmera
{
    public class Candle : MonoBehaviour
    {
        PickController pc;
        SpriteRenderer sr;
        Sprite candleOff;
        bool candleIsOn;

        public Sprite candleOn;

        public AudioClip onSound;
        public AudioClip offSound;

        void Start()
        {
            pc = GetComponent<PickController>();
            sr = GetComponent<SpriteRenderer>();
            pc.OnMouseDown += HandleMouseDown;
            // The sprite set in the scene is kept as the unlit state, so candleOn has to be
            // assigned separately.
            candleOff = sr.sprite;
        }

        void HandleMouseDown()
        {
            if (candleIsOn)
            {
                sr.sprite = candleOff;
                candleIsOn = false;
      
                // With no clip assigned, the name "no sound" is passed instead.
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, offSound ? offSound.name : "no sound", 1);
            }
            else
            {
                sr.sprite = candleOn;
                candleIsOn = true;

                SoundManager.Instance.Play(SoundManager.SoundType.Effect, onSound ? onSound.name : "no sound", 1);
            }
        }
    }
}
