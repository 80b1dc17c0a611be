/*
 * Runs a foot massage chair as a Container. When a character is placed, its feet container is
 * hidden and the red button sprite shows instead of the green one. A looping sound starts, a
 * switch sound plays, and the chair slides to a height chosen by character type. Removal undoes
 * this and slides the chair back to the local position recorded in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zalmera
{
    public class FootMassage : MonoBehaviour
    {
        public SpriteRenderer greenButtonOn;
        public SpriteRenderer redButtonOn;

        public AudioClip sound;
        public AudioClip switchSound;

        public Transform chair;

        Container con;
        AudioController ac;

        Vector3 chairPositionOnStart;

        void Start()
        {
            con = GetComponent<Container>();
            con.OnReceivedObject += HandleRecievedObject;
            con.OnRemovedObject += HandleRemovedObject;

            // The looping sound is attached to the parent transform rather than to this object.
            ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound ? sound.name : "no sound", 1, true, transform.parent, true);
            chairPositionOnStart = chair.localPosition;

            // A character already parented here when the scene starts is handled as if it had just
            // been received.
            if (transform.childCount != 0)
            {
                HandleRecievedObject(transform.GetChild(0).GetComponent<PickController>());
            }
        }

        void HandleRecievedObject (PickController pc)
        {

            pc.GetComponent<CharController>().Feet.container.gameObject.SetActive(false);
            
            greenButtonOn.enabled = false;
            redButtonOn.enabled = true;
            ac.Play();

            SoundManager.Instance.Play(SoundManager.SoundType.Effect, switchSound ? switchSound.name : "no sound", 1);

            if (pc.GetComponent<CharController>().CharType == CharController.CharacterType.BOY ||
                pc.GetComponent<CharController>().CharType == CharController.CharacterType.GIRL)
            {
                // Targets are absolute local positions, not offsets. BOY and GIRL put the chair at
                // y -0.3, and TEENBOY and TEENGIRL at y 0.05, both with x and z at 0. Other types
                // leave the chair where it is.
                StartCoroutine(YChairMovement(new Vector3(0, -0.3f, 0)));
            }
            else if (pc.GetComponent<CharController>().CharType == CharController.CharacterType.TEENBOY ||
                     pc.GetComponent<CharController>().CharType == CharController.CharacterType.TEENGIRL)
            {
                StartCoroutine(YChairMovement(new Vector3(0, 0.05f, 0)));
            }
        }

        void HandleRemovedObject (PickController pc)
        {
            pc.GetComponent<CharController>().Feet.container.gameObject.SetActive(true);

            greenButtonOn.enabled = true;
            redButtonOn.enabled = false;
            
            ac.Stop();

            SoundManager.Instance.Play(SoundManager.SoundType.Effect, switchSound ? switchSound.name : "no sound", 1);
            // Both branches return the chair to its start position, but only characters of the
            // four listed types move it.
            if (pc.GetComponent<CharController>().CharType == CharController.CharacterType.BOY ||
                pc.GetComponent<CharController>().CharType == CharController.CharacterType.GIRL)
            {
                StartCoroutine(YChairMovement(chairPositionOnStart));
            }
            else if (pc.GetComponent<CharController>().CharType == CharController.CharacterType.TEENBOY ||
                     pc.GetComponent<CharController>().CharType == CharController.CharacterType.TEENGIRL)
            {
                StartCoroutine(YChairMovement(chairPositionOnStart));
            }
        }

        /// <summary>
        /// speed is a duration in seconds. progress is the elapsed time divided by 0.1, so 0.05 s
        /// in the chair is halfway and the move ends after about 0.1 s.
        /// </summary>
        IEnumerator YChairMovement(Vector3 to)
        {
            Vector3 startPos = chair.localPosition;
            float startTime = Time.time;
            float speed = 0.1f;
            float progress = 0;
           
            while (progress < 1f)
            {
                progress = (Time.time - startTime) / speed;
                chair.localPosition = Vector3.Lerp(startPos, to, progress);
                yield return null;
            }
            // The chair is set exactly on the target once progress reaches 1.
            chair.localPosition = to;
        }
    }
}
