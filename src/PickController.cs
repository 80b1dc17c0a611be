using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Makes an item, a character or a clickable prop respond to the pointer. InputManager calls
    /// MouseDown, MouseDrag and MouseUp; the scripts on the object listen to the events below.
    /// The collider the pointer hits (PolyColliderObj) and the Rigidbody2D sit on this object; the
    /// sprites may sit on it or on its children.
    /// </summary>
    public class PickController : MonoBehaviour
    {
        /// <summary>
        /// The Container kinds (Container.tagName) this object may be dropped into.
        /// </summary>
        public List<TagName> acceptedBy = new List<TagName>();
        /// <summary>
        /// Click only: OnMouseDown and OnMouseUp are raised, but it does not move, leave its
        /// container or drop.
        /// </summary>
        public bool disableMove;
        /// <summary>
        /// No pick and drop sounds of its own (for objects that play their own).
        /// </summary>
        public bool IgnoreSounds;
        /// <summary>
        /// Set by SetSortingOrderTo: the sorting stays as set until the next pick-up.
        /// </summary>
        public bool onFreezeLayer;
        /// <summary>
        /// Sorting layer its sprites move to while it is held (each keeps its own order).
        /// </summary>
        public string dragLayer = "S_DRAG";

        /// <summary>Filled from this object, else from its first child sprite.</summary>
        public SpriteRenderer MainSprite;
        /// <summary>The collider the pointer hits; filled from this object (a polygon first).</summary>
        public Collider2D PolyColliderObj;
        /// <summary>Filled from this object; kinematic while held or in a container.</summary>
        public Rigidbody2D RigidbodyObj;

        public Action OnMouseDown;
        public Action OnMouseDrag;
        public Action OnMouseUp;
        /// <summary>
        /// Raised every drag frame with the Container under the item of a kind it may go into
        /// (full or refusing drops alike).
        /// </summary>
        public Action<Container> OnMouseDragCollHit;
        /// <summary>Raised every drag frame when no such Container is under the item.</summary>
        public Action OnMouseDragNoCollHit;
        public Action<Container> OnWasAccepted;
        public Action<Container> OnWasRemoved;
        public Action<Container> OnWasDiscarded;
        /// <summary>It landed on something (from OnCollisionEnter2D).</summary>
        public Action<Collision2D> OnHitGround;

        /// <summary>Between MouseDown and MouseUp.</summary>
        public bool IsHeld { get; private set; }
        /// <summary>False after DisablePick: InputManager passes over it.</summary>
        public bool PickEnabled { get; private set; } = true;
        /// <summary>
        /// The sprite extents from the pivot as of the last RecalculateBounds (see
        /// CalculateSpritesBound).
        /// </summary>
        public Vector4 SpritesBound { get; private set; }

        struct Sorting
        {
            public int order;
            public string layer;
        }

        /// <summary>The sorting each sprite has at rest, restored after a drag.</summary>
        readonly Dictionary<SpriteRenderer, Sorting> ownSorting = new Dictionary<SpriteRenderer, Sorting>();
        Vector3 grabOffset;
        // While MouseUp hands it to a container, the acceptance waits here until after OnMouseUp.
        bool releasing;
        Container acceptedOnRelease;

        void Awake()
        {
            Help.FillComponent(gameObject, ref MainSprite);
            if (MainSprite == null)
                MainSprite = GetComponentInChildren<SpriteRenderer>(true);
            if (PolyColliderObj == null)
                PolyColliderObj = GetComponent<PolygonCollider2D>();
            Help.FillComponent(gameObject, ref PolyColliderObj);
            Help.FillComponent(gameObject, ref RigidbodyObj);
            RememberSorting(true);
            RecalculateBounds();
        }

        void OnCollisionEnter2D(Collision2D c)
        {
            if (OnHitGround != null)
                OnHitGround(c);
        }

        /// <summary>
        /// Picked up: it leaves its container (or other parent) for the scene root, turns
        /// kinematic, its sprites go onto dragLayer and it keeps the grab offset from the pointer.
        /// A disableMove object only raises the events.
        /// </summary>
        public void MouseDown()
        {
            IsHeld = true;
            if (!disableMove)
            {
                Transform parent = transform.parent;
                if (parent != null)
                {
                    Container con = parent.GetComponent<Container>();
                    if (con != null)
                        con.Remove(this);
                    else
                        transform.SetParent(null);
                }
                HoldStill();

                // A frozen sorting is not its resting one, so only new sprites are remembered.
                RememberSorting(!onFreezeLayer);
                onFreezeLayer = false;
                foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>(true))
                {
                    sr.sortingOrder = ownSorting[sr].order;
                    sr.sortingLayerName = dragLayer;
                }

                Vector3 pointer = Pointer();
                grabOffset = new Vector3(transform.position.x - pointer.x, transform.position.y - pointer.y, 0);
                if (!IgnoreSounds)
                    PlaySound("pick item");
            }

            if (EventsManager.Instance != null && EventsManager.Instance.OnCurrentPickedObj != null)
                EventsManager.Instance.OnCurrentPickedObj(this);
            if (OnMouseDown != null)
                OnMouseDown();
        }

        /// <summary>
        /// Follows the pointer (z kept), then raises OnMouseDragCollHit with the enabled Container
        /// of a kind in acceptedBy under its own position (none of its own; the first hit if
        /// several) or OnMouseDragNoCollHit, then OnMouseDrag.
        /// </summary>
        public void MouseDrag()
        {
            if (!IsHeld || disableMove)
                return;
            HoldStill();
            Vector3 pointer = Pointer();
            transform.position = new Vector3(pointer.x + grabOffset.x, pointer.y + grabOffset.y, transform.position.z);

            Container con = ContainerUnder(transform.position, false);
            if (con != null)
            {
                if (OnMouseDragCollHit != null)
                    OnMouseDragCollHit(con);
            }
            else if (OnMouseDragNoCollHit != null)
                OnMouseDragNoCollHit();

            if (IsHeld && OnMouseDrag != null)
                OnMouseDrag();
        }

        /// <summary>
        /// Released: its sorting comes back (unless frozen meanwhile), then the Container under
        /// its own position (where it is shown, snapped or not) that takes it receives it; with
        /// none it falls. OnMouseUp comes next, so its handlers see where it went (parent,
        /// isKinematic), and OnWasAccepted of that drop comes last (CashBill shows its floor look
        /// on release and its in-hand look when a hand takes it). Does nothing if it is not held.
        /// </summary>
        public void MouseUp()
        {
            if (!IsHeld)
                return;
            IsHeld = false;
            if (!disableMove)
            {
                SetSpritesSortingOrders();
                Container con = ContainerUnder(transform.position, true);
                if (con != null)
                {
                    releasing = true;
                    con.Receive(this);
                    releasing = false;
                }
                else
                {
                    if (RigidbodyObj != null)
                    {
                        RigidbodyObj.velocity = Vector2.zero;
                        RigidbodyObj.isKinematic = false;
                    }
                    if (!IgnoreSounds)
                        PlaySound("drop item");
                }
            }

            if (EventsManager.Instance != null && EventsManager.Instance.OnCurrentReleasedObj != null)
                EventsManager.Instance.OnCurrentReleasedObj(this);
            if (OnMouseUp != null)
                OnMouseUp();
            Container accepted = acceptedOnRelease;
            acceptedOnRelease = null;
            if (accepted != null && transform.parent == accepted.transform && OnWasAccepted != null)
                OnWasAccepted(accepted);
        }

        /// <summary>
        /// Raised by Container.Receive: OnWasAccepted now, or after OnMouseUp during a release.
        /// </summary>
        internal void WasAccepted(Container con)
        {
            if (releasing)
                acceptedOnRelease = con;
            else if (OnWasAccepted != null)
                OnWasAccepted(con);
        }

        /// <summary>
        /// Held no more without a release (destroyed or switched off while held): only the
        /// release event is raised.
        /// </summary>
        internal void LetGo()
        {
            if (!IsHeld)
                return;
            IsHeld = false;
            if (EventsManager.Instance != null && EventsManager.Instance.OnCurrentReleasedObj != null)
                EventsManager.Instance.OnCurrentReleasedObj(this);
        }

        /// <summary>
        /// Puts its main sprite at order on layer, the other sprites keeping their distance in
        /// order from it, and freezes that: SetSpritesSortingOrders leaves it until the next
        /// pick-up (or onFreezeLayer = false).
        /// </summary>
        public void SetSortingOrderTo(int order, string layer)
        {
            RememberSorting(false);
            int mainOrder = 0;
            Sorting main;
            if (MainSprite != null && ownSorting.TryGetValue(MainSprite, out main))
                mainOrder = main.order;
            foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>(true))
            {
                Sorting own;
                int offset = ownSorting.TryGetValue(sr, out own) ? own.order - mainOrder : 0;
                sr.sortingOrder = order + offset;
                sr.sortingLayerName = layer;
            }
            onFreezeLayer = true;
        }

        /// <summary>
        /// Puts every sprite back to its resting order and layer, unless onFreezeLayer.
        /// </summary>
        public void SetSpritesSortingOrders()
        {
            if (onFreezeLayer)
                return;
            foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>(true))
            {
                Sorting own;
                if (ownSorting.TryGetValue(sr, out own))
                {
                    sr.sortingOrder = own.order;
                    sr.sortingLayerName = own.layer;
                }
            }
        }

        /// <summary>
        /// Refreshes SpritesBound after its sprites changed (stance, rotation, collider size).
        /// </summary>
        public void RecalculateBounds()
        {
            SpritesBound = CalculateSpritesBound();
        }

        /// <summary>
        /// The union of its shown sprites' bounds, measured from the pivot (transform.position):
        /// x = extent to the left, y = extent up, z = depth down to the lowest edge (so
        /// position.y - z is the lowest edge's y), w = extent to the right. Zero with no sprite.
        /// </summary>
        public Vector4 CalculateSpritesBound()
        {
            bool any = false;
            Vector3 min = Vector3.zero;
            Vector3 max = Vector3.zero;
            foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
            {
                if (!sr.enabled || !sr.gameObject.activeInHierarchy || sr.sprite == null)
                    continue;
                Bounds b = sr.bounds;
                if (!any)
                {
                    min = b.min;
                    max = b.max;
                    any = true;
                }
                else
                {
                    min = new Vector3(Mathf.Min(min.x, b.min.x), Mathf.Min(min.y, b.min.y), 0);
                    max = new Vector3(Mathf.Max(max.x, b.max.x), Mathf.Max(max.y, b.max.y), 0);
                }
            }
            if (!any)
                return Vector4.zero;
            Vector3 p = transform.position;
            return new Vector4(p.x - min.x, max.y - p.y, p.y - min.y, max.x - p.x);
        }

        /// <summary>
        /// Leaves its container (OnRemovedObject, OnWasRemoved) and destroys its object; if it was
        /// held, the release event is raised.
        /// </summary>
        public void SelfDestroy()
        {
            LetGo();
            if (transform.parent != null)
            {
                Container con = transform.parent.GetComponent<Container>();
                if (con != null)
                    con.Remove(this);
            }
            Destroy(gameObject);
        }

        /// <summary>InputManager may pick it again.</summary>
        public void EnablePick()
        {
            PickEnabled = true;
        }

        /// <summary>InputManager passes over it (its colliders still collide).</summary>
        public void DisablePick()
        {
            PickEnabled = false;
        }

        /// <summary>
        /// The first enabled Container (in Physics2D.RaycastAll order: nearest z first) of a kind
        /// in acceptedBy whose collider covers point, leaving out its own ones; with mustTake the
        /// first that takes it.
        /// </summary>
        Container ContainerUnder(Vector3 point, bool mustTake)
        {
            foreach (RaycastHit2D hit in Physics2D.RaycastAll(point, Vector2.zero, 0f, ~0))
            {
                if (hit.collider == null)
                    continue;
                Container con = hit.collider.GetComponent<Container>();
                if (con == null || !con.enabled || !con.gameObject.activeInHierarchy || IsMine(con.transform))
                    continue;
                if (acceptedBy.Contains(con.tagName) && (!mustTake || Takes(con)))
                    return con;
            }
            return null;
        }

        /// <summary>
        /// Not refusing everything, and empty unless it takes several.
        /// </summary>
        bool Takes(Container con)
        {
            return !con.DoNotAcceptAnything && (con.AcceptMultipleObj || con.IsEmpty);
        }

        bool IsMine(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                if (t == transform)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Kinematic and still, so nothing pulls it while held.
        /// </summary>
        void HoldStill()
        {
            if (RigidbodyObj == null)
                return;
            RigidbodyObj.isKinematic = true;
            RigidbodyObj.velocity = Vector2.zero;
        }

        /// <summary>
        /// Remembers the sorting of its sprites: all of them, or only those not seen before.
        /// </summary>
        void RememberSorting(bool all)
        {
            if (all)
                ownSorting.Clear();
            foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>(true))
            {
                if (all || !ownSorting.ContainsKey(sr))
                    ownSorting[sr] = new Sorting { order = sr.sortingOrder, layer = sr.sortingLayerName };
            }
        }

        static Vector3 Pointer()
        {
            if (InputManager.Instance != null)
                return InputManager.Instance.GetMousePosition;
            return InputManager.ScreenToWorld(Input.mousePosition);
        }

        static void PlaySound(string clip)
        {
            if (SoundManager.Instance != null)
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, clip, 0.8f);
        }
    }
}
