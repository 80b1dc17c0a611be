/*
 * Drives a perfume bottle the player drags. On press it draws above other sprites. While dragging,
 * it finds the nearest active character's outfit container and turns toward it. Within 2 units, it
 * clears that character's bubbles and starts a spray with a repeating sound. Moving beyond 2 units
 * or releasing stops the spray and sound, and active keeps the spray from restarting every drag
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class Parfume : MonoBehaviour
    {
        PickController pc;
        ParticleSystem ps;
        bool active;
        public List<Transform> CharTransforms;
        Transform selectedChar;
        Transform hair;
        public AudioClip sound;
        public bool flip;

        void Start()
        {
            pc = GetComponent<PickController>();
            ps = GetComponentInChildren<ParticleSystem>(true);
            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;
            // Start replaces CharTransforms with an empty list, dropping any entries set in the
            // Inspector.
            CharTransforms = new List<Transform>();
        }

        void HandleMouseDown()
        {
            foreach(Renderer renderer in GetComponentsInChildren<Renderer>())
            {
                renderer.sortingOrder = 999;
            }
        }

        void HandleMouseDrag()
        {
            // 99999 is only a starting value for the nearest search. A character counts only if
            // it and its Container are active. selectedChar is not cleared, so it keeps the last
            // target when none qualifies.
            float shortestDistance = 99999f;
            Transform con = null;
            foreach (CharController charCon in GameManager.Instance.allCharacters)
            {
                if (Vector2.Distance(charCon.Outfit.container.transform.position, transform.position) < shortestDistance && charCon.gameObject.activeInHierarchy && charCon.GetComponentInChildren<Container>().gameObject.activeInHierarchy)
                {
                    shortestDistance = Vector2.Distance(charCon.Outfit.container.transform.position, transform.position);
                    selectedChar = charCon.Outfit.container.transform;
                }
            }

            if (selectedChar != null)
            {
                // With flip off, a target to the right sets the bottle's x scale to -1 and the
                // particles' z scale to -1, and a target to the left sets both to 1. flip swaps
                // the two cases.
                if (selectedChar.position.x - transform.position.x > 0)
                {
                    transform.localScale = flip ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
                    if (ps != null)
                        {
                        ps.transform.localScale = flip ? new Vector3(1, 1, 1) : new Vector3(1, 1, -1);
                    }
                }
                else
                {
                    if (ps != null)
                    {
                        ps.transform.localScale = flip ? new Vector3(1, 1, -1) : new Vector3(1, 1, 1);
                    }
                    transform.localScale = flip ? new Vector3(-1, 1, 1) : new Vector3(1, 1, 1);
                }

                // At exactly 2 units neither branch runs, so the current spray state is kept.
                if (shortestDistance < 2 && !active)
                {
                    if (ps != null)
                    {
                        // Before spraying, bubbles are cleared on the first child of the hair
                        // container's first child, if there is one, and on the first
                        // BubblesSortUpdate under the outfit container's grandparent.
                        hair = selectedChar.GetComponentInParent<CharController>().Hair.container.transform.GetChild(0);
                        if (hair.childCount != 0)
                        {
                            hair.GetChild(0).GetComponent<BubblesSortUpdate>().ClearOnWater();
                        }
                        if (selectedChar.parent.parent.GetComponentInChildren<BubblesSortUpdate>() != null)
                        {
                            selectedChar.parent.parent.GetComponentInChildren<BubblesSortUpdate>().ClearOnWater();
                        }
                        ps.Play();
                        // A zero delay starts the PlaySound loop, which reschedules itself every
                        // 1.8 seconds until CancelInvoke.
                        Invoke("PlaySound", 0f);
                        
                    }
                    active = true;
                }
                else if (shortestDistance > 2)
                {
                    if (ps != null)
                    {
                        ps.Stop();
                    }

                    ps.Stop();
                    CancelInvoke();
                    active = false;
                }
            }
        }

        void HandleMouseUp()
        {
            // Release stops the spray and sound whatever the distance, and clears active so the
            // next drag can start them again.
            ps.Stop();
            CancelInvoke();
            active = false;

        }

        void PlaySound()
        {
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, sound ? sound.name : "no sound");
        Invoke("PlaySound", 1.8f);
        }
    }
}
