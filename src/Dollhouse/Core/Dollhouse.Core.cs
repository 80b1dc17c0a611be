/*
 * Holds a rectangle as plain fields: a center, a width and height, four corner points and four
 * side points; no code here computes or checks any of them.
 */
using UnityEngine;

namespace Dollhouse.Core
{
    public struct Rectangle
    {
        public Vector2 Center;
        public float Width;
        public float Height;
        public Vector2 LeftBottomCorner;
        public Vector2 LeftTopCorner;
        public Vector2 RightTopCorner;
        public Vector2 RightBottomCorner;
        public Vector2 Left;
        public Vector2 Top;
        public Vector2 Right;
        public Vector2 Bottom;
    }
}
