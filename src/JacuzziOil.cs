/*
 * Opens an oil bottle over a flower area and pours it. While the object is dragged, a point probe
 * below it looks for a container tagged FlowerArea; finding one swaps to the open sprite, starts
 * bubbles and drops, plays a sound and tints the two bubble sprites. The particle systems are then
 * handed to that container for 3.25 seconds so they stay in place while the bottle moves on, and
 * the active flag blocks a second pour until they come back. Start must run first, since it caches
 * the closed sprite and the particles' home positions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Zalmera
{
	/// <summary>
	/// Jacuzzi oil.
	/// </summary>
    public class JacuzziOil : MonoBehaviour
    {
        /// <summary>
        /// The oil bottle sr.
        /// </summary>
        public SpriteRenderer oilBottleSr;
        /// <summary>
        /// The opened bottle.
        /// </summary>
        public Sprite openedBottle;
        /// <summary>
        /// The offset.
        /// </summary>
        public Vector2 offset;
        /// <summary>
        /// The ray cast filter.
        /// </summary>
        public LayerMask rayCastFilter;
        /// <summary>
        /// The bubbles.
        /// </summary>
        public ParticleSystem bubbles;
        /// <summary>
        /// The oil drop.
        /// </summary>
        public ParticleSystem oilDrop;
        /// <summary>
        /// The sound.
        /// </summary>
        public AudioClip sound;
        /// <summary>
        /// The tint color.
        /// </summary>
        public Color tintColor;
        /// <summary>
        /// The low bubble.
        /// </summary>
        public SpriteRenderer lowBubble;
        /// <summary>
        /// The high bubble.
        /// </summary>
        public SpriteRenderer highBubble;

        // cache
        private PickController pc;
        private Container foundContainer;
        private Sprite closedBottle;
        private Vector2 oldOffset;
        private bool active;
        private Vector3 startPosBubbles;
        private Vector3 startPosOilDrop;


        // Use this for initialization
        void Start()
        {
            pc = GetComponent<PickController>();
            // Replaces any inspector value with the first SpriteRenderer found on this object or
            // its children.
            oilBottleSr = GetComponentInChildren<SpriteRenderer>();
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;
            closedBottle = oilBottleSr.sprite;
            oldOffset = offset;
            startPosBubbles = bubbles.transform.localPosition;
            startPosOilDrop = oilDrop.transform.localPosition;
        }

        /// <summary>
        /// Handles the mouse drag.
        /// </summary>
        void HandleMouseDrag()
        {
            // The probe point is the object position shifted by offset: a position of (2, 1) with
            // offset (0, -0.5) probes at (2, 0.5). The cast has zero length, and only layers in
            // rayCastFilter count.
            RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position + new Vector3(offset.x, offset.y, 0), Vector2.down, 0, rayCastFilter);
            foundContainer = null;
            foreach (RaycastHit2D hit in hits)
            {
                if (hit.transform != null && hit.transform.GetComponent<Container>() != null && hit.transform.GetComponent<Container>().tagName == TagName.FlowerArea)
                {
                    foundContainer = hit.transform.GetComponent<Container>();
                    break;
                }
            }

            // If a flower area is found while a pour is still active, nothing changes; only losing
            // the area closes the bottle.
            if (foundContainer != null && !active)
            {
                oilBottleSr.sprite = openedBottle;
                bubbles.Play();
                oilDrop.Play();
				SoundManager.Instance.Play (SoundManager.SoundType.Effect, sound ? sound.name : "no sound", 1, false, false, true, 0, null, false);
                lowBubble.color = tintColor;
                highBubble.color = tintColor;
                StartCoroutine (ChangeParent ());
                active = true;
            }
            else if (foundContainer == null)
            {
                oilBottleSr.sprite = closedBottle;
            }
        }

        /// <summary>
        /// Handles the mouse up.
        /// </summary>
        void HandleMouseUp()
        {
            oilBottleSr.sprite = closedBottle;
        }

        /// <summary>
        /// foundContainer is read before the first yield, so the particles go to the area found on
        /// the drag that started the pour, even if later drags clear the field.
        /// </summary>
        IEnumerator ChangeParent()
        {
            bubbles.transform.SetParent(foundContainer.transform);
            oilDrop.transform.SetParent(foundContainer.transform);
            yield return new WaitForSeconds(3.25f);
			active = false;
            bubbles.transform.SetParent(transform);
            oilDrop.transform.SetParent(transform);
            yield return new WaitForEndOfFrame(); 
            // The home local positions are restored relative to this object once it is their
            // parent again.
            bubbles.transform.localPosition = startPosBubbles;
            oilDrop.transform.localPosition = startPosOilDrop;
        }
    }
}
