/*
 * Tests for the bounds component, the line collider and shared helper functions, checked through
 * returned values, scene state and the Reports log. Most tests build a scene with the World base
 * class's Start, and a builder such as BuildShelf stores the parts it creates in fields that the
 * test reads once Start has run it. The remaining tests cover save serialization, pointer position
 * and 2D raycasts, child-component search, string and number conversions, the empty-sprite finder
 * and particle sorting.
 */
using System.Collections.Generic;
using System.Linq;
using Dollhouse.Core;
using UnityEngine;
using Xunit;
using Zalmera.Example;
using static Zalmera.Example.House;

namespace Zalmera.Tests
{
    public class HelperTests : World
    {
        /// <summary>
        /// Assigned by BuildShelf while Start runs, so it is only usable in tests that pass
        /// BuildShelf to Start.
        /// </summary>
        DHBounds bounds;

        /// <summary>
        /// Builds a parent at (0,1,0) that carries the bounds component, with two sprite children:
        /// A at its origin sized 2 by 2, and B offset 2 along x sized 2 by 1.
        /// </summary>
        void BuildShelf(House h)
        {
            var go = Obj("Shelf", null, new Vector3(0, 1, 0));
            bounds = go.AddComponent<DHBounds>();
            House.Sprite(Obj("A", go.transform, Vector3.zero), "a", new Vector2(2, 2), 0);
            House.Sprite(Obj("B", go.transform, new Vector3(2, 0, 0)), "b", new Vector2(2, 1), 0);
        }

        // bounds
        [Fact]
        public void BoundsSpanChildSpritesAndDraw()
        {
            Start(BuildShelf);
            var r = bounds.Rect;
            // With each sprite centred on its object, A spans x -1..1 and y 0..2, while B spans x
            // 1..3 and y 0.5..1.5. Their union runs from (-1,0) to (3,2), so the width is 4.
            Assert.Equal(new Vector2(-1, 0), r.LeftBottomCorner);
            Assert.Equal(new Vector2(3, 2), r.RightTopCorner);
            Assert.Equal(4f, r.Width);
            // No gizmo calls are expected before showBounds is set, and 13 host calls are expected
            // after it is switched on.
            Host.DrawGizmos();
            Assert.Equal(0, Host.GizmoCalls);
            bounds.showBounds = true;
            Host.DrawGizmos();
            Assert.Equal(13, Host.GizmoCalls);
        }

        [Fact]
        public void NoSpritesKeepRectAndLineColliderIsLazy()
        {
            Start(BuildShelf);
            // The line collider is added while no EdgeCollider2D exists, so Collider starts null.
            // It must find the edge collider added later when read again.
            var line = bounds.gameObject.AddComponent<DHLineCollider>();
            var before = bounds.Rect;
            // Deactivating every child leaves no active sprite. The expected result is that Rect
            // keeps its previous value and an error line is reported rather than the bounds
            // collapsing.
            foreach (Transform child in bounds.transform)
                child.gameObject.SetActive(false);
            Assert.Equal(before, bounds.Rect);
            Assert.Contains("error: ### SPRITES BOUNDS: Object [Shelf] dosen't have any sprite!", Reports);
            Assert.True(line.Collider == null);
            var edge = line.gameObject.AddComponent<EdgeCollider2D>();
            Assert.Same(edge, line.Collider);
        }

        // helpers
        [Fact]
        public void SaveRoundTripsWithDefaults()
        {
            var save = new Save();
            Utils.Set(save, "s", "Ana");
            Utils.Set(save, "i", 3);
            // Setting the same key twice keeps the last value, so "i" reads back as 5.
            Utils.Set(save, "i", 5);
            Utils.Set(save, "f", 1.5f);
            Utils.Set(save, "b", true);
            // A double is stored under "d", yet GetInt on that key returns its default 7, so a
            // value of another type is treated as missing.
            Utils.Set(save, "d", 2.5);
            var back = Utils.Deserialize<Save>(Utils.Serialize(save));
            Assert.Equal("Ana", Utils.GetString(back, "s", "x"));
            Assert.Equal(5, Utils.GetInt(back, "i", 0));
            Assert.Equal(1.5f, Utils.GetFloat(back, "f", 0));
            Assert.True(Utils.GetBool(back, "b", false));
            Assert.Equal(7, Utils.GetInt(back, "d", 7));
            // Whitespace-only input is expected to deserialize to null.
            Assert.Null(Utils.Deserialize<Save>("  "));
            // The Utilities serializer pair must round-trip the same Save, so both serializer
            // pairs are checked against one object.
            Assert.Equal(5, Utils.GetInt(Utilities.DeserializeObject<Save>(Utilities.SerializeObject(save)), "i", 0));
        }

        [Fact]
        public void PointerAndRays()
        {
            var h = Start();
            var lamp = h.Lamp.transform;
            Host.PointerMove(lamp.position);
            Assert.True(Utilities.MousePosition == (Vector2)lamp.position);
            Assert.True(Utilities.MousePositionViewport == new Vector2(0.5f + 0.5f / h.Cam.aspect, 0.75f));
            // Layer masks are built by shifting 1 left by the layer index. A ray at the pointer on
            // the pick layer should return the lamp.
            Assert.Same(lamp, Utilities.Ray2D(1 << PickLayer).transform);
            // Casting down from (0,2) onto the ground layer should hit at the floor height,
            // compared to three decimal places.
            var hit = Utilities.Ray2DCustomDown(1 << GroundLayer, new Vector3(0, 2, 0));
            Assert.Equal(FloorY, hit.point.y, 3);
            Assert.Same(h.Chair.transform, Utilities.Ray2DCustom(1 << ZoneLayer, h.Chair.transform.position).transform);
        }

        [Fact]
        public void ChildSearchIsDepthFirst()
        {
            var root = Obj("Root", null, Vector3.zero).AddComponent<BoxCollider2D>().transform;
            var a = Obj("A", root, Vector3.zero).AddComponent<BoxCollider2D>().transform;
            Obj("A1", a, Vector3.zero).AddComponent<BoxCollider2D>();
            Obj("B", root, Vector3.zero).AddComponent<BoxCollider2D>();
            // The expected order A1, A, B means each child's descendants come before the child
            // itself, and the root's own collider is not included.
            var found = Utilities.GetChildsComponents<BoxCollider2D>(root);
            Assert.Equal(new[] { "A1", "A", "B" }, found.Select(c => c.name));
        }

        [Fact]
        public void TextAndNumbers()
        {
            var list = new List<int> { 3, -1, 20 };
            // Every integer is followed by a separator, the last one included, and parsing reads
            // that same form back with negatives intact.
            Assert.Equal("3|-1|20|", Utils.ConvertIntListToString(list));
            Assert.Equal(list, Utils.ConvertStringToIntList("3|-1|20|"));
            // Empty fields between adjacent commas are kept as empty strings.
            Assert.Equal(new[] { "a", "", "b" }, Utilities.SplitStringComma("a,,b"));
            Assert.Equal(new List<string> { "a", "", "b" }, Utilities.SplitStringToList("a,,b"));
            // 5 lies halfway through 0..10, so it maps halfway through 100..200, which gives 150.
            Assert.Equal(150f, Utilities.RemapInterval(5, 0, 10, 100, 200));
            Assert.True(Utilities.IsInRange(0.5f, 0, 1));
            // Both ends are excluded, so 0 and 1 fall outside the range 0..1.
            Assert.False(Utilities.IsInRange(0, 0, 1));
            Assert.False(Utilities.IsInRange(1, 0, 1));
        }

        // small helpers
        [Fact]
        public void ListsRenderersWithoutSprite()
        {
            // Assigned inside the builder so the assertion can read them after Start returns.
            FindEmptySprites finder = null;
            SpriteRenderer blank = null, deep = null;
            Start(h =>
            {
                var room = Obj("Room", null, Vector3.zero);
                blank = Obj("Blank", room.transform, Vector3.zero).AddComponent<SpriteRenderer>();
                var shelf = House.Sprite(Obj("Shelf", room.transform, Vector3.zero), "shelf", Vector2.one, 0).transform;
                deep = Obj("Deep", shelf, Vector3.zero).AddComponent<SpriteRenderer>();
                // The inactive renderer and the renderer with a sprite are expected to be skipped.
                // Blank and the renderer nested under the shelf are found.
                Obj("Off", room.transform, Vector3.zero).AddComponent<SpriteRenderer>().gameObject.SetActive(false);
                finder = room.AddComponent<FindEmptySprites>();
            });
            // The found renderers come in scene order, Blank before Deep.
            Assert.Equal(new[] { blank, deep }, finder.sr);
        }

        [Fact]
        public void ParticlesTakeCharacterSorting()
        {
            ParticleSystemRenderer sweat = null;
            var h = Start(x =>
            {
                sweat = x.Mom.GetComponentInChildren<ParticleSystemRenderer>();
                sweat.sortingLayerName = "FX";
                // The second order-updating component sits on a lone object with no character, and
                // the test expects it to log no error.
                sweat.gameObject.AddComponent<UpdatePESortingOrder>();
                Obj("Sparkles", null, Vector3.zero).AddComponent<UpdatePESortingOrder>();
            });
            h.Panel.Show();
            Host.Frame();
            // Dragging Mom from the panel onto the chair should give the sweat renderer sorting
            // layer Default and order 5, replacing its FX layer.
            Drag(h.Mom.transform.position + Vector3.down * 1.5f, h.Chair.transform.position + Vector3.down * 1.5f);
            Assert.Equal(5, sweat.sortingOrder);
            Assert.Equal("Default", sweat.sortingLayerName);
            Assert.DoesNotContain(Reports, r => r.StartsWith("error"));
        }
    }
}
