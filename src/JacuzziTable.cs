/*
 * Lets a table be dragged onto an empty jacuzzi slot and dropped there. Drag events swap between a
 * horizontal look and an on-jacuzzi look, copy the matching collider size onto this object's box
 * collider, and record in inContainer whether a free slot is under it. Mouse down lifts the table:
 * it reopens the slot's flower container, turns off edge colliders and frees the movable objects
 * it carries. Mouse up, if over a slot, parks the table there and turns the edges back on 0.3
 * seconds later.
 */
using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// Jacuzzi table.
	/// </summary>
    public class JacuzziTable : MonoBehaviour
    {
        /// <summary>
        /// The horizontal sprite.
        /// </summary>
        public GameObject horizontalSprite;
        /// <summary>
        /// The on jacuzzi sprite.
        /// </summary>
        public GameObject onJacuzziSprite;
        /// <summary>
        /// The left transparent sr.
        /// </summary>
        public SpriteRenderer leftTransparentSr;
        /// <summary>
        /// The right transparent sr.
        /// </summary>
        public SpriteRenderer rightTransparentSr;
		/// <summary>
		/// sound when turned on
		/// </summary>
		public AudioClip onSound;
		/// <summary>
		/// Sound when turned off
		/// </summary>
		public AudioClip offSound;
        private PickController pc;
        private bool inContainer;
        private Container container;
        private BoxCollider2D horizontalBc;
        private BoxCollider2D onJacuzziBc;
        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDragCollHit += HandleMouseDragCollHit;
            pc.OnMouseDragNoCollHit += HandleMouseDragNoCollHit;
            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseUp += HandleMouseUp;
            // Only the sizes of these colliders are used; they are copied onto this object's own
            // collider as the look changes.
            horizontalBc = horizontalSprite.GetComponent<BoxCollider2D>();
            onJacuzziBc = onJacuzziSprite.GetComponent<BoxCollider2D>();
        }

        void HandleMouseDragCollHit(Container con)
        {
            // A slot with no children counts as free, and the table is snapped to its position
            // while still held.
            if (con.transform.childCount == 0)
            {
                horizontalSprite.SetActive(false);
                onJacuzziSprite.GetComponent<SpriteRenderer>().enabled = true;
                container = con;
                transform.position = new Vector3(con.transform.position.x, con.transform.position.y, con.transform.position.z);
                GetComponent<BoxCollider2D>().size = onJacuzziBc.size;
                pc.RecalculateBounds();
                inContainer = true;
            }
        }

        void HandleMouseDragNoCollHit()
        {
            horizontalSprite.SetActive(true);
            onJacuzziSprite.GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<BoxCollider2D>().size = horizontalBc.size;
            inContainer = false;
        }

        void HandleMouseDown()
        {
			SoundManager.Instance.Play (SoundManager.SoundType.Effect, onSound ? onSound.name : "no sound", 1, false, false, true, 0,null, false);
            // container keeps the last slot the table was over, because leaving a slot does not
            // clear it.
            if (container != null)
            {
                container.GetComponent<JacuzziTableSlot>().EnabledFlowerContainer(true);
            }
            leftTransparentSr.enabled = true;
            rightTransparentSr.enabled = true;
            EdgeCollider2D[] edges = GetComponentsInChildren<EdgeCollider2D>();
            foreach (EdgeCollider2D edge in edges)
            {
                edge.enabled = false;
            }
            // GetComponentsInChildren also returns this object's own PickController, so the table
            // itself is unparented and made dynamic too unless its disableMove is set; the loop
            // variable hides the field pc.
            PickController[] pcs = GetComponentsInChildren<PickController>();
            foreach (PickController pc in pcs)
            {
                if (!pc.disableMove)
                {
                    pc.transform.parent = null;
                    pc.GetComponent<Rigidbody2D>().isKinematic = false;
                    pc.SetSpritesSortingOrders();
                }
            }
        }

        void HandleMouseUp()
        {
            leftTransparentSr.enabled = false;
            rightTransparentSr.enabled = false;
            pc.RecalculateBounds();
            if (inContainer)
            {
                transform.SetParent(container.transform);
                transform.GetComponent<Rigidbody2D>().isKinematic = true;
                // Parenting first and then zeroing the local position places the table exactly on
                // the slot; the slot's OverriderSortOrder supplies the sorting order and layer.
                transform.localPosition = Vector3.zero;
                pc.SetSortingOrderTo(container.GetComponent<OverriderSortOrder>().sortingOrder, container.GetComponent<OverriderSortOrder>().sortingLayerName.ToString());
                if (container != null)
                {
                    container.GetComponent<JacuzziTableSlot>().EnabledFlowerContainer(false);
                }
				SoundManager.Instance.Play (SoundManager.SoundType.Effect, offSound ? offSound.name : "no sound", 1, false, false, true, 0,null, false);
                // The edge colliders stay off briefly after the drop and are turned back on by
                // ColliderEnable.
                Invoke("ColliderEnable", 0.3f);
            }
        }

        void ColliderEnable()
        {
            EdgeCollider2D[] edges = GetComponentsInChildren<EdgeCollider2D>();
            foreach (EdgeCollider2D edge in edges)
            {
                edge.enabled = true;
            }
        }
    }
}
