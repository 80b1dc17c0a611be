/*
 * Runs a blender when pressed. With a cup in mixerSocket and a fruit in fruitContainer, the first
 * press spawns a juice sprite and picks the juice and the cup's drink type by matching the fruit's
 * sprite. It then spins and fades the fruit away and resets the switch. Later presses on a filled
 * cup replay only the mixing look. While mixing, the cup's colliders are off so it cannot be
 * moved. With capContainer empty, mixing plays a spill loop and shows dirt that fades later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class MixerToggle : MonoBehaviour
    {
        public Transform fruitContainer;
        public Transform mixerSocket;
        public Container capContainer;
        public SpriteRenderer dirt;
        public GameObject JuicePrefab;

        public SpriteRenderer on;
        public SpriteRenderer off;
        public AudioClip sound;

        [Header ("Accepted Fruits")]
        public Sprite banana;
        public Sprite lime;
        public Sprite apple;
        public Sprite broccoli;
        public Sprite celery;

        PickController pc;
        SpriteRenderer juice;
        bool itIsMixing;
        GameObject fruit;
        Sprite juiceType;

        /// <summary>
        /// The setter goes through disableMovement, so the flag and the socket colliders change
        /// together.
        /// </summary>
        public bool ismixing
        {
            get
            {
                return itIsMixing;
            }
            set
            {
                disableMovement(value);
            }
        }

        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;
            off.enabled = false;
        }

        void HandleMouseDown()
        {
            // A press does nothing unless both the socket and the fruit container hold a child and
            // no mix is running.
            if(mixerSocket.childCount == 0 | fruitContainer.childCount == 0 | ismixing) { return; }
            MixerCup cup = mixerSocket.GetChild(0).GetComponent<MixerCup>();
            on.enabled = false;
            off.enabled = true;
            ismixing = true;
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, sound ? sound.name : "no sound");
            // The cup's mixerIsFilled picks the path: an empty cup is filled from the fruit, and a
            // filled one reuses the juiceType stored on its first mix.
            if (!cup.mixerIsFilled)//if this is the first time
            {
                print("here");
                juice = Instantiate(JuicePrefab).GetComponent<SpriteRenderer>();
                juice.transform.SetParent(fruitContainer);
                juice.transform.localPosition = new Vector3(0, -0.47f, 0);
                fruit = fruitContainer.GetComponentInChildren<PickController>().gameObject;

                // The fruit is found by comparing its sprite reference with the five accepted
                // sprites. With no match, no juice sprite or drink type is set, yet the cup is
                // still marked filled below.
                if (fruit.GetComponent<PickController>().MainSprite.sprite == banana)
                {
                    MixingProcess(juice.GetComponent<JuiceType>().banana);
                    juiceType = juice.GetComponent<JuiceType>().banana;
                    cup.currentDrink= MixerCup.drinkTypes.BANANA;
                }
                else if (fruit.GetComponent<PickController>().MainSprite.sprite == lime)
                {
                    MixingProcess(juice.GetComponent<JuiceType>().lime);
                    juiceType = juice.GetComponent<JuiceType>().lime;
                    cup.currentDrink = MixerCup.drinkTypes.LIME; 
                }
                else if (fruit.GetComponent<PickController>().MainSprite.sprite == apple)
                {
                    MixingProcess(juice.GetComponent<JuiceType>().apple);
                    juiceType = juice.GetComponent<JuiceType>().apple;
                    cup.currentDrink = MixerCup.drinkTypes.APPLE; 
                }
                else if (fruit.GetComponent<PickController>().MainSprite.sprite == broccoli)
                {
                    MixingProcess(juice.GetComponent<JuiceType>().broccoli);
                    juiceType = juice.GetComponent<JuiceType>().broccoli;
                    cup.currentDrink = MixerCup.drinkTypes.BROCCOLI; 
                }
                else if (fruit.GetComponent<PickController>().MainSprite.sprite == celery)
                {
                    MixingProcess(juice.GetComponent<JuiceType>().celery);
                    juiceType = juice.GetComponent<JuiceType>().celery;
                    cup.currentDrink = MixerCup.drinkTypes.CELERY; 
                }
                cup.mixerIsFilled = true;
                StartCoroutine(RotateThis(fruit));
                // The fade-in runs only if the prefab's juice starts fully transparent.
                if (juice.color.a == 0)
                {
                    StartCoroutine(JuiceFade());
                }
                
            }
            else //if this is the not the first time
            {
                MixingProcess(juiceType);
                // The 2.5 second delay matches the spill loop; on a first mix, RotateThis does the
                // reset instead.
                Invoke("ResetMixer", 2.5f);
            }
        }

        /// <summary>
        /// Spin speed starts at 200 degrees per second and grows by 10 each frame, while alpha
        /// drops 0.01 per frame, so both depend on frame rate. At 60 frames per second the alpha
        /// reaches zero after 100 frames, about 1.7 seconds into the 2.5.
        /// </summary>
        IEnumerator RotateThis(GameObject obj)
        {
            float speed = 200;
            float endTime = Time.time + 2.5f;
            SpriteRenderer sr = obj.GetComponentInChildren<SpriteRenderer>();
            float alphaNr = 1f;
            while (Time.time <= endTime)
            {
                speed += 10f;
                obj.transform.Rotate(Vector3.forward * Time.deltaTime * speed);
                sr.color = new Color(255, 255, 255, alphaNr);
                alphaNr -= 0.01f;
                yield return null;
            }
            // The fruit is removed and the switch turned back on only after the spin ends.
            obj.GetComponent<PickController>().SelfDestroy();
            ResetMixer();
        }

        /// <summary>
        /// Alpha rises 0.02 per frame for 2.5 seconds and is then set to exactly 1, so the juice
        /// ends opaque at any frame rate.
        /// </summary>
        IEnumerator JuiceFade()
        {
            float endTime = Time.time + 2.5f;
            float alphaNr = 0;
            while (Time.time <= endTime)
            {
                juice.color = new Color(1, 1, 1, alphaNr);
                alphaNr += 0.02f;
                yield return null;
            }
            juice.color = new Color(1, 1, 1, 1);
        }

        /// <summary>
        /// Every BoxCollider2D under mixerSocket, the cup's included, is switched off while mixing
        /// and back on afterwards.
        /// </summary>
        void disableMovement(bool mixing)
        {
            itIsMixing = mixing;
            foreach (BoxCollider2D bc in mixerSocket.GetComponentsInChildren<BoxCollider2D>())
            {
                bc.enabled = !mixing;
            }
        }

        void ResetMixer()
        {
            ismixing = false;
            off.enabled = false;
            on.enabled = true;
        }

        /// <summary>
        /// Without a cap, the spill colour follows the juice: banana and apple spill yellow, lime
        /// and celery light green, and broccoli green. A juiceType matching none plays nothing.
        /// With a cap, the juice simply shows its sprite.
        /// </summary>
        void MixingProcess(Sprite juiceType)
        {


            if (capContainer.IsEmpty)
            {

                if (juiceType == juice.GetComponent<JuiceType>().banana || juiceType == juice.GetComponent<JuiceType>().apple)
                {
                    StartCoroutine(MixingWithoutCap(juice.GetComponent<JuiceType>().yellowSpill, juiceType));
                }
                if (juiceType == juice.GetComponent<JuiceType>().lime || juiceType == juice.GetComponent<JuiceType>().celery)
                {
                    StartCoroutine(MixingWithoutCap(juice.GetComponent<JuiceType>().lightGreenSpill, juiceType));
                }
                if (juiceType == juice.GetComponent<JuiceType>().broccoli)
                {
                    StartCoroutine(MixingWithoutCap(juice.GetComponent<JuiceType>().greenSpill, juiceType));
                }
            }
            else
            {
                juice.sprite = juiceType;
            }
        }

        /// <summary>
        /// Stopping RemoveDirt by name works because it is started by name below, so a new spill
        /// restarts the dirt timer instead of fading mid-spill. The juice cycles spill[0] to
        /// spill[2] every 0.1 seconds and the dirt shows spill[4], so each spill array needs at
        /// least five entries.
        /// </summary>
        IEnumerator MixingWithoutCap(Sprite[] spill, Sprite normalSprite)
        {
            StopCoroutine("RemoveDirt");

            int nr = 0;
            float endTime = Time.time + 2.5f;
            dirt.color = new Color(1, 1, 1, 1);
            while (Time.time <= endTime)
            {
                juice.sprite = spill[nr];
                nr++;
                if (nr >= 3)
                {
                    nr = 0;
                }
                dirt.sprite = spill[4];
                yield return new WaitForSeconds(0.1f);
            }

            juice.sprite = normalSprite;
            StartCoroutine("RemoveDirt");
        }

        IEnumerator RemoveDirt()
        {
            // Dirt stays fully visible for 5 seconds, then its alpha falls 0.01 per frame for 2.5
            // seconds and is forced to 0.
            yield return new WaitForSeconds(5);



            float endTime = Time.time + 2.5f;
            float alphaNr = 1;
            while (Time.time <= endTime)
            {
                dirt.color = new Color(1, 1, 1, alphaNr);
                alphaNr -= 0.01f;
                yield return null;
            }
            dirt.color = new Color(1, 1, 1, 0);

        }
    }
}
