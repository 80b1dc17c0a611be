using UnityEngine;

namespace Dollhouse.Core
{
    /// <summary>
    /// Provides easier way to use line collider. 
    /// </summary>
    public class DHLineCollider : MonoBehaviour
    {
        private EdgeCollider2D _collider;

        /// <summary>
        /// returns edge collider -lazy loading
        /// </summary>
        public EdgeCollider2D Collider
        {
            // Caches on the first read; if no EdgeCollider2D is attached, it searches again on
            // every later read.
            get
            {
                if (_collider == null)
                {
                    _collider = GetComponent<EdgeCollider2D>();
                }
                return _collider;
            }
        }

        /// <summary>
        /// edge collider width
        /// </summary>
        public float width = 1f;

        /// <summary>
        /// color of collider, set this only in editor
        /// </summary>
        public Color lineColor = new Color(0.12f, 0.7f, 0.125f, 1f);
    }
}
