/*
 * Drives a spray-like tool while it is dragged. Each drag finds the nearest active container from
 * GameManager.allTopCharacterContainers, mirrors the tool to face it, and when that container is
 * within 2 units starts the effect once: bubbles are cleared, particles and the "open" animation
 * play, and the sound starts. Moving beyond 2 units or releasing the mouse stops everything. The
 * active flag makes each start happen once per approach.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



namespace Zalmera
{
    public class OnHairActive : MonoBehaviour
    {
        
        private PickController pc;
        
        public ParticleSystem sprayEffect;
        public AudioClip soundToPlay;
        public bool LoopTheSound;
        public bool flip;
        public bool dontFaceTheCarachter;
        public bool flipOnY;
        
        private Container foundContainer;
        private Transform hair;
        private bool active = false;
        private Transform selectedHair;
        private bool leftSide;
        private AudioController ac;
        private Vector3 scaleOnStart;
        private Animator Anim;

        // Use this for initialization
        void Start()
        {
            pc = GetComponent<PickController>();
            if (Anim == null)
            {
                Anim = GetComponent<Animator>();
            }

            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;
            // The AudioController is created once with the loop flag, using the clip's name or "no
            // sound" when no clip is assigned.
            ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, soundToPlay ? soundToPlay.name : "no sound", 1, LoopTheSound);
            scaleOnStart = transform.localScale;
        }

        void HandleMouseDown()
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers)
            {
                // A sorting order of 999 on every child renderer draws the held tool above other
                // sprites.
                renderer.sortingOrder = 999;
            }

        }

        void HandleMouseDrag()
        {
            // Only active containers can be chosen. If none is active, selectedHair keeps the one
            // from an earlier drag while closestValue stays 99999, which leads to the stop branch.
            float closestValue = 99999;
            foreach (Container con in GameManager.Instance.allTopCharacterContainers)
            {

                if (Vector2.Distance(con.transform.position, transform.position) < closestValue)
                {
                    if (con.gameObject.activeInHierarchy)
                    {
                        closestValue = Vector2.Distance(con.transform.position, transform.position);
                        this.selectedHair = con.transform;
                    }
                }
            }

            if (this.selectedHair != null)
            {
                if (!dontFaceTheCarachter)
                {
                    // A target to the right gives an x scale of -1, or +1 when flip is set, and
                    // flipOnY makes y -1. The spray effect's z scale sign changes along with it.
                    if (this.selectedHair.position.x - transform.position.x > 0)
                    {
                        if (!flipOnY)
                        {
                            transform.localScale = flip ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
                        }
                        else
                        {
                            transform.localScale = flip ? new Vector3(1, -1, 1) : new Vector3(-1, -1, 1);
                        }

                        if(sprayEffect != null)
                            sprayEffect.transform.localScale = flip ? new Vector3(1, 1, 1) : new Vector3(1, 1, -1);
                    }
                    else
                    {
                        if (sprayEffect != null)
                            sprayEffect.transform.localScale = flip ? new Vector3(1, 1, -1) : new Vector3(1, 1, 1);
                        if (!flipOnY)
                        {
                            transform.localScale = flip ? new Vector3(-1, 1, 1) : new Vector3(1, 1, 1);
                        }
                        else
                        {
                            transform.localScale = flip ? new Vector3(-1, -1, 1) : new Vector3(1, -1, 1);
                        }
                    }
                }



                // Example: at distance 1.8 while inactive, the effect starts; at 2.5 it stops; at
                // exactly 2 neither branch runs and the current state stays.
                if (closestValue < 2 && !active)
                {
                    
                    if (sprayEffect != null)
                    {
                        // The first child of the hair container is the hair; a bubble object under
                        // it and one anywhere under the character are both cleared.
                        hair = this.selectedHair.GetComponentInParent<CharController>().Hair.container.transform.GetChild(0);

                        if (hair.childCount != 0)
                        {
                            hair.GetChild(0).GetComponent<BubblesSortUpdate>().ClearOnWater();
                        }

                        if (this.selectedHair.parent.parent.GetComponentInChildren<BubblesSortUpdate>() != null)
                        {
                            this.selectedHair.parent.parent.GetComponentInChildren<BubblesSortUpdate>().ClearOnWater();
                        }
                        sprayEffect.Play();

                    }

                    if (Anim != null)
                    {
                        //active open
                        Anim.Play("open");
                    }

					// Looping sounds use the AudioController, and others replay through the
					// PlaySound coroutine.
					if (LoopTheSound)
					{
						ac.Play ();
					} else
					{
						StartCoroutine (PlaySound ());
					}
						
                    active = true;

                }
                else if (closestValue > 2)
                {
                    if (sprayEffect != null)
                    {
                        sprayEffect.Stop();
                    }


                    if (Anim != null)
                    {
                        //active close
                        Anim.Play("close");
                    }
					StopAllCoroutines ();
					ac.Stop ();
                    active = false;
                }
            }
        }

        void HandleMouseUp()
        {
            if (sprayEffect != null)
            {
                sprayEffect.Stop();
            }
            if (Anim != null)
            {
                //active close
                Anim.Play("close");
            }
			StopAllCoroutines ();
			ac.Stop ();
            active = false;
        }
			
		/// <summary>
		/// Plays the sound, waits 0.95 seconds and starts itself again, so it repeats until
		/// StopAllCoroutines ends it.
		/// </summary>
		private IEnumerator PlaySound()
		{
			SoundManager.Instance.Play (SoundManager.SoundType.Effect, soundToPlay ? soundToPlay.name : "no sound to play");

			yield return new WaitForSeconds (0.95f);

			StartCoroutine (PlaySound());
		}

    }
}
