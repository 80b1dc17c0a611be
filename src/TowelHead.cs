/*
 * Lets a towel be dragged onto a character's head. While it is dragged, it snaps to the hat slot
 * of the nearest head within 2 units of the pointer, shows its OnHead sprite and hides that
 * character's hair. Leaving that head brings the hair and the folded sprite back. On release over
 * a head whose hat slot is empty or already holds the towel, it hands itself to that hat container
 * and takes the container's collider. Otherwise its own collider is restored. currentHead,
 * lastHead and currentHair carry state from one drag frame to the next.
 */
using UnityEngine;
using System.Collections.Generic;
using Zalmera;

namespace Zalmera
{
    public class TowelHead : MonoBehaviour
    {
		private PickController pc;
		private HeadChilds currentHead;
		private SpriteRenderer currentHair;
        /// <summary>
        /// The head found on the previous drag frame, compared against the new one to detect a
        /// switch or loss.
        /// </summary>
        private HeadChilds lastHead;
		private List<HeadChilds> headChilds = new List<HeadChilds>();
        public Sprite OnHead;
        /// <summary>
        /// Taken at Start from the first SpriteRenderer on this object or its children, so it is
        /// whatever sprite the towel starts with.
        /// </summary>
        private Sprite Folded;
        public AudioClip putOnSound, takeOffSound;

        private BoxCollider2D bc2d;
        /// <summary>
        /// The towel's own collider values, restored on release when it is not placed on a head.
        /// </summary>
        private Vector2 bcSize, bcOffset;
        void Start()
		{
			pc = GetComponent<PickController>();
            bc2d = GetComponent<BoxCollider2D>();
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnWasAccepted += HandleWasAccepted;
            pc.OnWasRemoved += HandleWasRemoved;
            pc.OnMouseUp += HandleMouseUp;
            Folded = GetComponentInChildren<SpriteRenderer>().sprite;
            bcSize = bc2d.size;
            bcOffset = bc2d.offset;
		}

        private void HandleMouseDrag()
        {
            currentHead = ScanForNearestHead();

            // The head changed or was lost since the last frame, so the hair the towel hid on the
            // previous head, if any, is shown again.
            if (lastHead != null && currentHead != null && lastHead.GetHashCode() != currentHead.GetHashCode() ||
                lastHead != null && currentHead == null)
            {
                if (currentHair != null)
                    currentHair.enabled = true;
                transform.GetComponentInChildren<SpriteRenderer>().sprite = Folded;
				currentHair = null;
            }
			// Snapping needs an empty hat slot. The towel only moves to the slot's position here
			// and is parented later, on release.
			if (currentHead != null && currentHead.GetComponentInParent<CharController>().Hat.container.IsEmpty)
			{
				// The hair sprite is taken as the first child of the hair container, if it has one.
				currentHair = currentHead.GetComponentInParent<CharController>().Hair.container.IsEmpty ? null : currentHead.GetComponentInParent<CharController>().Hair.container.transform.GetChild(0).GetComponent<SpriteRenderer>();
                transform.position = currentHead.GetComponentInParent<CharController>().Hat.container.transform.position;
                transform.GetComponentInChildren<SpriteRenderer>().sprite = OnHead;
                if (currentHair != null)
                    currentHair.enabled = false;
            }
            // Kept for the next drag frame's comparison, even when it is null.
            lastHead = currentHead;
        }

        private void HandleMouseUp()
        {
            // Only under the drag's rule: a hat slot holding anything but this towel is skipped.
            if (currentHead != null && (currentHead.GetComponentInParent<CharController>().Hat.container.IsEmpty || transform.parent == currentHead.GetComponentInParent<CharController>().Hat.container.transform))
            {
                // Copying the hat container's collider makes the worn towel's clickable area match
                // the slot.
                currentHead.GetComponentInParent<CharController>().Hat.container.Receive(pc);
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, putOnSound ? putOnSound.name : "no sound");
                transform.GetComponent<BoxCollider2D>().size = currentHead.GetComponentInParent<CharController>().Hat.container.GetComponent<BoxCollider2D>().size;
                transform.GetComponent<BoxCollider2D>().offset = currentHead.GetComponentInParent<CharController>().Hat.container.GetComponent<BoxCollider2D>().offset;
            }
            else
            {
                // A release away from a valid head gives back the collider recorded at Start.
                bc2d.size = bcSize;
                bc2d.offset = bcOffset;
            }
        }

        /// <summary>
        /// Covers every way into a hat slot, not only the drag path, so the worn sprite is always
        /// shown there.
        /// </summary>
        private void HandleWasAccepted(Container con)
        {
            if (con.tagName == TagName.CharHat)
            {
                transform.GetComponentInChildren<SpriteRenderer>().sprite = OnHead;
            }
        }

        private void HandleWasRemoved(Container con)
        {
            if (con.tagName == TagName.CharHat)
            {
                // The fold back to Folded matches the sprite change made during dragging.
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, takeOffSound ? takeOffSound.name : "no sound");
                transform.GetComponentInChildren<SpriteRenderer>().sprite = Folded;
            }
        }

		private HeadChilds ScanForNearestHead()
		{
            // The list is rebuilt on each call from GameManager's characters, so characters added
            // or removed are picked up. Characters with no HeadChilds below them are skipped.
            headChilds.Clear();
            foreach (CharController child in GameManager.Instance.allCharacters)
			{
				if (child.GetComponentInChildren<HeadChilds>() != null)
				{
					headChilds.Add(child.GetComponentInChildren<HeadChilds>());
				}
			}

			// The strict comparison keeps the earliest head in the list when distances tie.
			float distance = 9999;
			HeadChilds nearestHead = null;
			foreach (HeadChilds head in headChilds)
			{
				// Both the test and the stored distance measure from the pointer.
				if (Vector2.Distance(InputManager.Instance.GetMousePosition, head.transform.position) < distance)
				{				
                    distance = Vector2.Distance(InputManager.Instance.GetMousePosition, head.transform.position);
					nearestHead = head;
				}
			}
			// Drops a nearest head that is too far away: heads at 1.5 and 3 units return the
			// first, a lone head at 3 units returns null.
			if (distance > 2)
			{
				nearestHead = null;
			}
			return nearestHead;
		}
	}
}
