/*
 * Computes an axis-aligned world rectangle around every SpriteRenderer on this object and its
 * children, and can draw it as editor gizmos. Each read of Rect recomputes the rectangle. The
 * gizmos show whatever the last read stored, so nothing current is drawn until Rect has been read.
 * The collider variant fills the same rectangle from a BoxCollider2D instead.
 */
using UnityEngine;

namespace Dollhouse.Core
{
    public class DHBounds : MonoBehaviour
    {
        public bool showBounds;

        /// <summary>
        /// Holds the result of both calculations; each calculation overwrites every member it sets.
        /// </summary>
        private Rectangle _rect;

        //size of Ray points
        public float rayPoint = 0.3f;

        public Rectangle Rect
        {
            get
            {
                // Runs on every read, so its cost grows with the number of child renderers and
                // moved sprites are always picked up.
                CalculateSpritesView();
                return _rect;
            }
        }

        void CalculateSpritesView()
        {
            // Despite their names, top and left hold x values and bottom and right hold y values.
            // top is the minimum x, left the maximum x, bottom the minimum y and right the maximum
            // y. Minimums start at positive infinity and maximums at negative infinity, so the
            // first renderer always replaces them.
            float top = float.PositiveInfinity;
            float bottom = float.PositiveInfinity;
            float right = float.NegativeInfinity;
            float left = float.NegativeInfinity;


            //array containing all sprite renderer of this game object and its childrens
            if (this.GetComponentsInChildren<SpriteRenderer>().Length == 0)
            {
                Debug.LogError("### SPRITES BOUNDS: Object [" + name + "] dosen't have any sprite!");
                // With no renderers, the rectangle from the previous call is left unchanged.
                return;
            }

            foreach (SpriteRenderer rend in this.GetComponentsInChildren<SpriteRenderer>())
            {
                if (rend.bounds.min.x < top)  //left cause zero is in the middle and negative numbers are to the left
                    top = rend.bounds.min.x;

                if (rend.bounds.min.y < bottom) //bottom is negative and its max size is on the minus
                    bottom = rend.bounds.min.y;

                if (rend.bounds.max.x > left) //left is positive and its max size is on the plus
                    left = rend.bounds.max.x;

                if (rend.bounds.max.y > right) //right is positive and its max size is on
                    right = rend.bounds.max.y;
            }

            //setting up 4 corners
            _rect.LeftBottomCorner = new Vector2(top, bottom);
            _rect.LeftTopCorner = new Vector2(top, right);
            _rect.RightTopCorner = new Vector2(left, right);
            _rect.RightBottomCorner = new Vector2(left, bottom);

            // Example: renderers with x ranges -1..1 and 0..3 and y ranges -2..0 and -1..2 give
            // top -1, left 3, bottom -2 and right 2, so Width 4, Height 4 and Center (1, 0).
            _rect.Width = left - top;
            _rect.Height = right - bottom;
            //setting center
            _rect.Center = new Vector2(top + (_rect.Width / 2), bottom + (_rect.Height / 2));

            // The edge midpoints sit half the size away from Center; in the example, Left (-1,0),
            // Top (1,2), Right (3,0) and Bottom (1,-2).
            _rect.Left = new Vector2(_rect.Center.x - (_rect.Width / 2), _rect.Center.y);
            _rect.Top = new Vector2(_rect.Center.x, _rect.Center.y + (_rect.Height / 2));
            _rect.Right = new Vector2(_rect.Center.x + (_rect.Width / 2), _rect.Center.y);
            _rect.Bottom = new Vector2(_rect.Center.x, _rect.Center.y - (_rect.Height / 2));
        }

        void CalculateColliderView()
        {
            if (this.GetComponent<BoxCollider2D>() == null)
            {
                Debug.LogError("### COLLIDER BOUNDS: Object [" + name + "] dosen't have any box collider!");
                return;
            }

            BoxCollider2D col = this.GetComponent<BoxCollider2D>();

            // The naming matches the sprite version: top and left are the box's min and max x,
            // bottom and right its min and max y. The arithmetic below repeats the sprite version.
            float top = col.bounds.min.x;
            float bottom = col.bounds.min.y;
            float left = col.bounds.max.x;
            float right = col.bounds.max.y;

            //setting up 4 corners
            _rect.LeftBottomCorner = new Vector2(top, bottom);
            _rect.LeftTopCorner = new Vector2(top, right);
            _rect.RightTopCorner = new Vector2(left, right);
            _rect.RightBottomCorner = new Vector2(left, bottom);

            _rect.Width = left - top;
            _rect.Height = right - bottom;
            //setting center
            _rect.Center = new Vector2(top + (_rect.Width / 2), bottom + (_rect.Height / 2));

            _rect.Left = new Vector2(_rect.Center.x - (_rect.Width / 2), _rect.Center.y);
            _rect.Top = new Vector2(_rect.Center.x, _rect.Center.y + (_rect.Height / 2));
            _rect.Right = new Vector2(_rect.Center.x + (_rect.Width / 2), _rect.Center.y);
            _rect.Bottom = new Vector2(_rect.Center.x, _rect.Center.y - (_rect.Height / 2));
        }

        void OnDrawGizmos()
        {
            if (showBounds)
                DrawPerimeter();
        }

        void DrawPerimeter()
        {
            // Draws the four edges, then a sphere of radius rayPoint at the center, at each corner
            // and at each edge midpoint.
            Gizmos.color = Color.magenta;
            //drawing perimeter
            Gizmos.DrawLine(_rect.LeftBottomCorner, _rect.LeftTopCorner);
            Gizmos.DrawLine(_rect.LeftTopCorner, _rect.RightTopCorner);
            Gizmos.DrawLine(_rect.RightTopCorner, _rect.RightBottomCorner);
            Gizmos.DrawLine(_rect.RightBottomCorner, _rect.LeftBottomCorner);
            //drawing points
            Gizmos.DrawSphere(_rect.Center, rayPoint);
            Gizmos.DrawSphere(_rect.LeftBottomCorner, rayPoint);
            Gizmos.DrawSphere(_rect.LeftTopCorner, rayPoint);
            Gizmos.DrawSphere(_rect.RightTopCorner, rayPoint);
            Gizmos.DrawSphere(_rect.RightBottomCorner, rayPoint);

            Gizmos.DrawSphere(_rect.Left, rayPoint);
            Gizmos.DrawSphere(_rect.Top, rayPoint);
            Gizmos.DrawSphere(_rect.Right, rayPoint);
            Gizmos.DrawSphere(_rect.Bottom, rayPoint);
        }
    }
}
