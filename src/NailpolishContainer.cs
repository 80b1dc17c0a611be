/*
 * Plays a painting effect, made of the bottle's Paint animation, sparkles and a sound, only while
 * a bottle sits in this Container and something sits in rightChairContainer. Each receive event
 * sets its flag and calls StartPainting, which checks both flags. Each removal clears its flag and
 * stops the animation, sparkle and sound.
 */
using UnityEngine;

namespace Zalmera
{
    public class NailpolishContainer : MonoBehaviour
    {
        public Container rightChairContainer;
        public bool nailpolishRecieved;
        public bool rightChairRecived;
        public ParticleSystem sparkle;
        public AudioClip sound;

        PickController currentNailPolish;
        Container con;
        AudioController ac;
        void Start()
        {
            con = GetComponent<Container>();
            con.OnReceivedObject += HandleRecived;
            con.OnRemovedObject += HandleRemoved;
            rightChairContainer.OnRemovedObject += HandleRemovedChair;
            rightChairContainer.OnReceivedObject += HandleRecivedChair;
            // One AudioController is made here and reused for every play and stop.
            ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound ? sound.name : "no sound", 1f, false);
            // The object starts as already holding a bottle, taken as its first child, so that
            // child must carry a PickController.
            nailpolishRecieved = true;
            currentNailPolish = transform.GetChild(0).GetComponent<PickController>();
        }

        void HandleRecived(PickController pc)
        {
            nailpolishRecieved = true;
            currentNailPolish = pc;
            StartPainting();
        }

        void HandleRemoved(PickController pc)
        {
            nailpolishRecieved = false;
            // Painting stops with the bottle gone; it starts again when one is put back.
            pc.GetComponent<Animator>().CrossFade("Default", 0);
            sparkle.Stop();
            ac.Stop();
        }

        void HandleRecivedChair(PickController pc)
        {
            rightChairRecived = true;
            StartPainting();
        }
        void HandleRemovedChair(PickController pc)
        {
            rightChairRecived = false;
            // The bottle may be gone, so the Animator is looked up under this object and checked
            // before resetting.
            if (GetComponentInChildren<Animator>() != null)
            {
                GetComponentInChildren<Animator>().CrossFade("Default", 0);
            }
            sparkle.Stop();
            ac.Stop();
        }

        void StartPainting()
        {

            if (rightChairRecived && nailpolishRecieved)
            {
                currentNailPolish.GetComponent<Animator>().Play("Paint");
                sparkle.Play();
                ac.Play();

            }
        }

    }

}
