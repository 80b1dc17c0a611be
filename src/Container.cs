using System;
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// A drop zone: a hand, a head, a seat, a slot in a machine. Its own object needs a Collider2D
    /// (a held item's position is tested against it). What it holds are its direct children that
    /// carry a PickController.
    /// </summary>
    public class Container : MonoBehaviour
    {
        /// <summary>
        /// The kind of zone; an item goes in only if this kind is in its PickController.acceptedBy.
        /// </summary>
        public TagName tagName;
        /// <summary>
        /// Refuses every item dropped on it (Receive called from code still works).
        /// </summary>
        public bool DoNotAcceptAnything;
        /// <summary>
        /// Takes items even when it already holds one.
        /// </summary>
        public bool AcceptMultipleObj;
        /// <summary>
        /// A received item gets local z 0; when false it keeps its depth.
        /// </summary>
        public bool setZtoZero = true;

        /// <summary>
        /// An item came in (it is already a child, at the zone, kinematic).
        /// </summary>
        public Action<PickController> OnReceivedObject;
        /// <summary>
        /// An item left (picked up, discarded or destroyed; it is no longer a child).
        /// </summary>
        public Action<PickController> OnRemovedObject;

        /// <summary>
        /// True when no active child carries a PickController.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                foreach (Transform child in transform)
                {
                    if (child.gameObject.activeSelf && child.GetComponent<PickController>() != null)
                        return false;
                }
                return true;
            }
        }

        void Awake()
        {
            Register();
        }

        void Start()
        {
            // Again here in case GameManager woke after this one.
            Register();
        }

        void Register()
        {
            if (GameManager.Instance == null)
                return;
            if (!GameManager.Instance.allContainers.Contains(this))
                GameManager.Instance.allContainers.Add(this);
            // A character's hat zone is its "top": sprays and dryers aim at it.
            if (tagName == TagName.CharHat && GetComponentInParent<CharController>() != null
                && !GameManager.Instance.allTopCharacterContainers.Contains(this))
                GameManager.Instance.allTopCharacterContainers.Add(this);
        }

        void OnDestroy()
        {
            if (GameManager.Instance == null)
                return;
            GameManager.Instance.allContainers.Remove(this);
            GameManager.Instance.allTopCharacterContainers.Remove(this);
        }

        /// <summary>
        /// Takes pc: it leaves the container it was in, becomes a child placed at this zone and
        /// kinematic, then OnReceivedObject and pc.OnWasAccepted are raised (the latter only if a
        /// receive handler did not throw it out again; on a release, after the item's OnMouseUp).
        /// Receiving an item already held here only places it again.
        /// </summary>
        public void Receive(PickController pc)
        {
            if (pc == null)
                return;
            Transform parent = pc.transform.parent;
            bool alreadyHere = parent == transform;
            if (!alreadyHere && parent != null)
            {
                Container old = parent.GetComponent<Container>();
                if (old != null)
                    old.Remove(pc);
            }

            pc.transform.SetParent(transform);
            float z = setZtoZero ? 0 : pc.transform.localPosition.z;
            pc.transform.localPosition = new Vector3(0, 0, z);
            if (pc.RigidbodyObj != null)
            {
                pc.RigidbodyObj.isKinematic = true;
                pc.RigidbodyObj.velocity = Vector2.zero;
            }
            if (alreadyHere)
                return;

            if (OnReceivedObject != null)
                OnReceivedObject(pc);
            if (pc != null && pc.transform.parent == transform)
                pc.WasAccepted(this);
        }

        /// <summary>
        /// Lets pc out (to the scene root, where it is) because it was picked up: raises
        /// OnRemovedObject and pc.OnWasRemoved. Nothing happens if pc is not in this container.
        /// </summary>
        public void Remove(PickController pc)
        {
            if (pc == null || pc.transform.parent != transform)
                return;
            pc.transform.SetParent(null);
            if (OnRemovedObject != null)
                OnRemovedObject(pc);
            if (pc.OnWasRemoved != null)
                pc.OnWasRemoved(this);
        }

        /// <summary>
        /// Throws pc out: to the scene root, where it is, no longer kinematic so it falls; raises
        /// OnRemovedObject (if it was in here) and pc.OnWasDiscarded.
        /// </summary>
        public void Discard(PickController pc)
        {
            if (pc == null)
                return;
            bool wasHere = pc.transform.parent == transform;
            if (wasHere)
                pc.transform.SetParent(null);
            if (pc.RigidbodyObj != null)
                pc.RigidbodyObj.isKinematic = false;
            if (wasHere && OnRemovedObject != null)
                OnRemovedObject(pc);
            if (pc.OnWasDiscarded != null)
                pc.OnWasDiscarded(this);
        }
    }
}
