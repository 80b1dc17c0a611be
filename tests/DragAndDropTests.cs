/*
 * Checks pointer drag and drop on pickable items and containers. Build makes a house with a Box
 * zone, the Cube and a second item, all tagged Box. It subscribes to the cube's and the box's
 * events so that each one writes a line to log. Tests then drive the pointer and compare the log
 * with the cube's parent, its kinematic flag and its position. Log collapses repeats that come one
 * after another, so an event raised on many frames in a row appears once.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zalmera.Example;

namespace Zalmera.Tests
{
    public class DragAndDropTests : World
    {
        /// <summary>
        /// Floor is half of the cube's 0.5 height above FloorY, where the cube is created. InBox is
        /// the centre of the box zone.
        /// </summary>
        static readonly Vector2 Floor = new Vector2(-1, House.FloorY + 0.25f), Air = new Vector2(0, 1), InBox = new Vector2(3, 1);
        Container box;
        PickController cube;
        readonly List<string> log = new List<string>();

        House Build()
        {
            var h = Start(x =>
            {
                box = House.Zone("Box", null, InBox, new Vector2(1, 1), TagName.Box);
                cube = House.Item("Cube", Floor, new Vector2(0.5f, 0.5f), TagName.Box);
                House.Item("Other", new Vector3(-3, Floor.y, 0), new Vector2(0.5f, 0.5f), TagName.Box);
            });
            cube.OnMouseDown += () => Log("down");
            cube.OnMouseUp += () => Log("up");
            cube.OnMouseDragNoCollHit += () => Log("none");
            cube.OnMouseDragCollHit += c => Log("over " + c.name);
            cube.OnWasAccepted += c => Log("accepted by " + c.name);
            cube.OnWasRemoved += c => Log("removed from " + c.name);
            cube.OnHitGround += c => Log("landed on " + c.collider.name);
            box.OnReceivedObject += p => Log("box got " + p.name);
            box.OnRemovedObject += p => Log("box lost " + p.name);
            return h;
        }

        void Log(string line)
        {
            // Only a repeat of the last line is dropped. A "down" that comes back after other
            // lines is logged again.
            if (log.Count == 0 || log[log.Count - 1] != line)
                log.Add(line);
        }

        static void Near(Vector2 want, Vector3 got)
        {
            Assert.True(((Vector2)got - want).magnitude < 1e-3f, want + " != " + got);
        }

        // drag and drop
        [Fact]
        public void ItemFollowsThePointerGoesIntoAContainerComesOutAndFalls()
        {
            Build();
            Press(Floor);
            MoveTo(Floor, Air);
            Near(Air, cube.transform.position);
            // The move is split over two seconds of pointer travel, so the cube is seen both over
            // nothing and over the box.
            MoveTo(Air, InBox, 2);
            Release();
            Assert.Same(box.transform, cube.transform.parent);
            Assert.True(cube.RigidbodyObj.isKinematic);
            Drag(InBox, Air);
            Assert.Null(cube.transform.parent);
            // In 1.5 seconds the cube falls from Air straight down to the floor, keeping x = 0.
            Host.Run(1.5f);
            Near(new Vector2(0, Floor.y), cube.transform.position);
            // Inside the box, "box got Cube" is logged before the cube's "up", and "accepted by
            // Box" after it. On removal the box reports its loss before the cube reports it was
            // removed.
            Assert.Equal(new[] { "down", "none", "over Box", "box got Cube", "up", "accepted by Box",
                "box lost Cube", "removed from Box", "down", "none", "up", "landed on Ground" }, log);
        }

        [Theory]
        [InlineData("full", false)]
        [InlineData("full, takes several", true)]
        [InlineData("disabled", false)]
        [InlineData("refuses everything", false)]
        [InlineData("other kind", false)]
        public void ContainerTakesOnlyWhatItMay(string state, bool takes)
        {
            Build();
            if (state.StartsWith("full"))
                Drag(new Vector2(-3, Floor.y), InBox);
            box.AcceptMultipleObj = state.EndsWith("several");
            box.enabled = state != "disabled";
            box.DoNotAcceptAnything = state == "refuses everything";
            if (state == "other kind")
                box.tagName = TagName.Trash;
            Drag(Floor, InBox);
            Assert.Equal(takes, cube.transform.parent == box.transform);
            Assert.Equal(takes, cube.RigidbodyObj.isKinematic);
            // The cube is seen over the box whenever the box is enabled and of its kind. It is
            // logged even when the box is full or refuses everything.
            Assert.Equal(state != "disabled" && state != "other kind", log.Contains("over Box"));
        }

        [Fact]
        public void ClickOnlyObjectGetsDownAndUpButStaysPut()
        {
            var h = Start();
            int downs = 0, ups = 0;
            h.Lamp.OnMouseDown += () => downs++;
            h.Lamp.OnMouseUp += () => ups++;
            Vector3 at = h.Lamp.transform.position;
            Drag(at, Air);
            // A click-only object gets exactly one down and one up, stays where it was, and its
            // sprite stays on the Default sorting layer.
            Assert.Equal((1, 1), (downs, ups));
            Assert.Equal(at, h.Lamp.transform.position);
            Assert.Equal("Default", h.Lamp.MainSprite.sortingLayerName);
        }

        [Theory]
        [InlineData(true, House.PickLayer)]
        [InlineData(false, 0)]
        public void PointerIsIgnoredWhileDisabledOrOffThePickLayer(bool disabled, int layer)
        {
            var h = Build();
            h.Pointer.Disable = disabled;
            cube.gameObject.layer = layer;
            Drag(Floor, InBox);
            Assert.Empty(log);
            Near(Floor, cube.transform.position);
        }
    }
}
