/*
 * While dragged, turns to face the nearest active hat container that belongs to a character.
 * Within 2 units of it, an effect sound plays. Moving farther away or releasing stops the sound
 * and resets the facing.
 */
using Zalmera;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Zalmera
{

    public class Feon : MonoBehaviour
    {
        PickController pc;
        GameObject obj;
        AudioController ac;
        public List<Transform> HairContainers;
        bool alreadyCalled;
        public AudioClip sound;

        // Use this for initialization
        void Start()
        {
            // Replaces any list assigned in the inspector; waitForLoad fills it.
            HairContainers = new List<Transform>();
            pc = GetComponent<PickController>();
            pc.OnMouseDrag += HandleDrag;
            pc.OnMouseUp += ResetAll;

            ac = SoundManager.Instance.Init(SoundManager.SoundType.Effect, sound.name, 0.5f, true, null, false);

            // Collection runs after the end of the first frame, so only containers registered in
            // GameManager by then are included.
            StartCoroutine(waitForLoad());
        }

        private void HandleDrag()
        {
            // 99999 serves as a starting distance that any real one beats. Inactive containers are
            // skipped, so with none active, closest stays null and nothing changes.
            float min = 99999f;
            Transform closest = null;

            foreach (Transform tr in HairContainers)
            {
                if (Vector2.Distance(tr.position, transform.position) < min && tr.gameObject.activeInHierarchy)
                {
                    min = Vector2.Distance(tr.position, transform.position);
                    closest = tr;

                }
            }

            if (closest != null)
            {
                // Example: a target at x 1 with this object at x 3 gives -2, so the x scale flips
                // to -1 to face left.
                if (closest.transform.position.x - transform.position.x < 0)
                {
                    transform.localScale = new Vector3(-1, 1, 1); //this would also invert the hair
                }
                else
                {
                    transform.localScale = Vector3.one;

                }

                // alreadyCalled lets Play run once per approach. Going past 2 units calls
                // ResetAll, which stops the sound and clears the flag, so the next approach plays
                // again.
                if (min <= 2 && !alreadyCalled)
                {
                    alreadyCalled = true;
                    ac.Play();
                }
                else if (min > 2)
                {
                    ResetAll();
                }

            }
        }

        void ResetAll()
        {
            ac.Stop();
            alreadyCalled = false;
            transform.localScale = Vector3.one;
        }

        IEnumerator waitForLoad()
        {
            yield return new WaitForEndOfFrame();
            foreach (Container con in GameManager.Instance.allContainers)
            {
                // Only hat containers with a CharController above them count as hair targets.
                if (con.tagName == TagName.CharHat && con.GetComponentInParent<CharController>() != null)
                {

                    HairContainers.Add(con.transform);
                }
            }
        }


    }
}
