using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Turns the pointer into picks: a press over a PickController on pickLayer calls its
    /// MouseDown, holding calls MouseDrag every frame, releasing calls MouseUp.
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        public static InputManager Instance { get; private set; }

        /// <summary>
        /// Layers whose colliders can be pressed (everything unless set).
        /// </summary>
        public LayerMask pickLayer = ~0;
        /// <summary>
        /// While true the pointer is ignored.
        /// </summary>
        public bool Disable;

        PickController held;

        /// <summary>
        /// The pointer in world units, z 0.
        /// </summary>
        public Vector3 GetMousePosition
        {
            get { return ScreenToWorld(Input.mousePosition); }
        }

        internal static Vector3 ScreenToWorld(Vector3 screen)
        {
            Vector3 p = Camera.main != null ? Camera.main.ScreenToWorldPoint(screen) : screen;
            p.z = 0;
            return p;
        }

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        void Update()
        {
            // Let go of a held object that was destroyed, switched off, or released from code.
            PickController h = held;
            if (!ReferenceEquals(h, null))
            {
                bool gone = h == null || !h.enabled || !h.gameObject.activeInHierarchy;
                if (gone || !h.IsHeld)
                {
                    held = null;
                    h.LetGo();
                }
            }

            if (Disable)
                return;

            if (Input.GetMouseButtonDown(0))
            {
                if (held != null)
                    Release();
                held = TopmostUnderPointer();
                if (held != null)
                    held.MouseDown();
            }
            else if (held != null && Input.GetMouseButton(0))
            {
                held.MouseDrag();
            }

            if (held != null && (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0)))
                Release();
        }

        void Release()
        {
            PickController pc = held;
            held = null;
            if (pc != null && pc.IsHeld)
                pc.MouseUp();
        }

        /// <summary>
        /// The pickable PickController under the pointer drawn on top (highest main sprite order;
        /// an object inside another wins a tie, else the first hit). Colliders of drop zones
        /// (Container objects) do not count.
        /// </summary>
        PickController TopmostUnderPointer()
        {
            PickController best = null;
            int bestOrder = 0;
            foreach (RaycastHit2D hit in Physics2D.RaycastAll(GetMousePosition, Vector2.zero, 0f, pickLayer))
            {
                if (hit.collider == null)
                    continue;
                // A drop zone is not a handle of the object it belongs to.
                if (hit.collider.GetComponent<Container>() != null && hit.collider.GetComponent<PickController>() == null)
                    continue;
                PickController pc = hit.collider.GetComponentInParent<PickController>();
                if (pc == null || !pc.enabled || !pc.gameObject.activeInHierarchy || !pc.PickEnabled || pc == best)
                    continue;
                int order = pc.MainSprite != null ? pc.MainSprite.sortingOrder : int.MinValue;
                if (best == null || order > bestOrder
                    || (order == bestOrder && IsInside(pc.transform, best.transform)))
                {
                    best = pc;
                    bestOrder = order;
                }
            }
            return best;
        }

        static bool IsInside(Transform t, Transform parent)
        {
            for (t = t.parent; t != null; t = t.parent)
            {
                if (t == parent)
                    return true;
            }
            return false;
        }
    }
}
