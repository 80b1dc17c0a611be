/*
 * Lets a towel be dragged onto a character's head. While dragging, it snaps onto the empty hat
 * slot of the nearest head and hides that character's hair. Away from heads, it folds back and
 * shows the hair again. HandleMouseDrag stores each drag's hat in oldHat so that the next drag can
 * undo the hair hiding when the towel leaves a head. PickController's accept and remove events
 * play the sound and set the hair's final visibility.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class HeadTowel : MonoBehaviour
    {
        private PickController pc;
        private BoxCollider2D bc2d;
        private SpriteRenderer sr;
        private SpriteRenderer currentHair;
        private Sprite foldedTowel;
        private Container hat;
        private Vector2 bcSize;
        private Vector2 bcOffset;
        private List<SpriteRenderer> hairsToEnable;
        private Container oldHat;
        private HeadChilds ClosestHead;
        public Sprite onHat;
        public AudioClip putOnSound;
        public AudioClip takeOffSound;

        public LayerMask layerMask;
        public List<HeadChilds> headChilds = new List<HeadChilds>();


        // Use this for initialization
        void Start()
        {
            pc = GetComponent<PickController>();
            bc2d = GetComponent<BoxCollider2D>();
            sr = pc.MainSprite;

            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnWasAccepted += HandleWasAccepted;
            pc.OnWasRemoved += HandleWasRemoved;

            // The folded sprite and the collider's size and offset from the scene are saved so
            // that HandleMouseDown can restore them each time the towel is picked up.
            foldedTowel = sr.sprite;
            bcSize = bc2d.size;
            bcOffset = bc2d.offset;
            hairsToEnable = new List<SpriteRenderer>();

            // Heads are collected only after the end of the first frame, so until then the search
            // sees only the entries set in the Inspector.
            StartCoroutine(waitForLoad());
        }

        /// <summary>
        /// Picking the towel up always refolds it, which also drops the on-hat collider shape
        /// copied in HandleWasAccepted.
        /// </summary>
        void HandleMouseDown()
        {
            sr.sprite = foldedTowel;
            bc2d.size = bcSize;
            bc2d.offset = bcOffset;
        }

        void HandleMouseDrag()
        {
            // hat and currentHair are cleared when no head is in range, so the "else" branch
            // below folds the towel again away from heads.
            ClosestHead = ScanForNearestHead();
            if (ClosestHead != null)
            {
                // The first child of the character's hair container is treated as its hair sprite.
                // An empty container gives null, and a null currentHair keeps the hair from being
                // hidden below.
                currentHair = ClosestHead.GetComponentInParent<CharController>().Hair.container.IsEmpty ? null : ClosestHead.GetComponentInParent<CharController>().Hair.container.transform.GetChild(0).GetComponent<SpriteRenderer>();
                hat = ClosestHead.GetComponentInParent<CharController>().Hat.container;
            }
            else
            {
                hat = null;
                currentHair = null;
            }


            // When the towel moves straight from one head to another and the previous hat slot was
            // empty, that character's hair is shown again before the new hat is handled.
            if (hat != null && oldHat != null && hat.GetHashCode() != oldHat.GetHashCode() && oldHat.IsEmpty)
            {

                if (!oldHat.GetComponentInParent<CharController>().Hair.container.IsEmpty)
                    oldHat.GetComponentInParent<CharController>().Hair.container.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;


                sr.sprite = foldedTowel;
            }

            if (hat != null)
            {
                if (hat.IsEmpty)
                {
                    // Only an empty hat slot takes the towel. The towel jumps to the slot and
                    // shows the on-hat sprite as a preview during the drag.
                    transform.position = hat.transform.position;
                    sr.sprite = onHat;

                    // The CharController is expected two levels above the hat container.
                    if (hat.transform.parent.parent.GetComponent<CharController>() != null && currentHair != null)
                    {
                        currentHair.enabled = false;
                        hairsToEnable.Add(currentHair);
                    }
                }
            }
            else
            {
                // With no head in range, the last previewed character's hair is shown again only
                // if its hat slot was empty, so a real hat keeps the hair hidden.
                if (oldHat != null)
                {
                    if (oldHat.GetComponentInParent<CharController>() != null)
                    {
                        if (!oldHat.GetComponentInParent<CharController>().Hair.container.IsEmpty)
                        {
                            if (oldHat.IsEmpty)
                            {
                                if (oldHat.GetComponentInParent<CharController>() != null)
                                    oldHat.GetComponentInParent<CharController>().Hair.container.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
                            }
                        }
                    }
                }

                sr.sprite = foldedTowel;
            }
            oldHat = hat;

        }

        void HandleWasAccepted(Container con)
        {
            if (con.tagName == TagName.CharHat)
            {
                sr.sprite = onHat;
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, putOnSound ? putOnSound.name : "no sound");
                // The towel's collider copies the hat container's collider so that it matches the
                // slot it fills.
                transform.GetComponent<BoxCollider2D>().size = con.GetComponent<BoxCollider2D>().size;
                transform.GetComponent<BoxCollider2D>().offset = con.GetComponent<BoxCollider2D>().offset;

                if (hat != null)
                {
                    // This relies on the hat and currentHair found by the last drag; if both are
                    // null, the hair is left as it is.
                    if (hat.transform.parent.parent.GetComponent<CharController>() != null && currentHair != null)
                    {
                        hat.transform.parent.parent.GetComponent<CharController>().Hair.container.
                        transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
                    }
                }
            }
        }

        void HandleWasRemoved(Container con)
        {
            if (con.tagName == TagName.CharHat)
            {
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, takeOffSound ? takeOffSound.name : "no sound");
                if (hat != null)
                {
                    if (hat.transform.parent.parent.GetComponent<CharController>() != null && currentHair != null)
                    {
                        hat.transform.parent.parent.GetComponent<CharController>().Hair.container.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
                    }
                }

            }
        }

        /// <summary>
        /// Returns the head nearest the mouse, or null if none is within 2 units. For example,
        /// heads at 1.5 and 3 give the 1.5 one, and an empty list leaves 9999, which gives null.
        /// </summary>
        private HeadChilds ScanForNearestHead()
        {
            float closestValue = 9999;
            HeadChilds closestHead = null;

            foreach (HeadChilds headChild in headChilds)
            {
                if (Vector2.Distance(InputManager.Instance.GetMousePosition, headChild.transform.position) < closestValue)
                {
                    closestValue = Vector2.Distance(InputManager.Instance.GetMousePosition, headChild.transform.position);
                    closestHead = headChild;
                }
            }
            if (closestValue > 2)
            {
                closestHead = null;
            }
            return closestHead;
        }

        private IEnumerator waitForLoad()
        {
            yield return new WaitForEndOfFrame();
            foreach (CharController character in GameManager.Instance.allCharacters)
            {
                if (character.GetComponentInChildren<HeadChilds>() != null)
                {
                    headChilds.Add(character.GetComponentInChildren<HeadChilds>());
                }
            }
        }
    }
}
