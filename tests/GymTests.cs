/*
 * Checks gym equipment: a barbell with two weight slots, a stand and a wall rack; chained weight
 * slots; a dumbbell rack; the treadmill and chest machines; and a trampoline. Barbell builds the
 * bar as a pickable object. It has child Right and Left weight zones, each with a hidden hint
 * sprite, a Rest zone with its own hint, and a Wall zone. Weight links each new weight to the bar
 * only if Barbell already ran, so setups call Barbell first. Sweat turns the head's sweating flag
 * and its particle state into text that the machine tests compare.
 */
using UnityEngine;
using Xunit;
using Zalmera.Example;
using static Zalmera.Example.House;

namespace Zalmera.Tests
{

    public class GymTests : World
    {
        internal static readonly Vector2 Spot = new Vector2(-3, -1), Away = new Vector2(-6, 0);
        Bar bar;
        Container rest, wall;

        internal static Vector2 At(Component c) => c.transform.position;

        /// <summary>
        /// Repeat(z + 180, 360) - 180 maps any angle into [-180, 180). For example, 353.5 gives
        /// Repeat(533.5, 360) = 173.5, then -6.5.
        /// </summary>
        static float Z(Component c) => Mathf.Repeat(c.transform.eulerAngles.z + 180, 360) - 180;

        /// <summary>
        /// The character is dragged out of the first menu slot, where the menu places Mom at start.
        /// </summary>
        internal static void Bring(House h, Vector2 to) => FromMenu(h, h.MenuSlots[0].position, to);

        internal static string Sweat(House h)
        {
            var head = h.Mom.GetComponentInChildren<HeadChilds>();
            // The text has the form "isSweating isPlaying". For example, "True False" means the
            // flag is set while the sweat particles are not playing.
            return head.isSweating + " " + head.sweating.isPlaying;
        }

        void Barbell(House h)
        {
            var go = Obj("Barbell", null, new Vector3(-2.5f, -2.8f, 0));
            go.AddComponent<PolygonCollider2D>().size = new Vector2(3, 0.3f);
            go.AddComponent<Rigidbody2D>();
            Pick(go, TagName.Bar, TagName.BarsOnWall);
            bar = go.AddComponent<Bar>();
            bar.firstContainer1 = Zone("Right", go.transform, new Vector3(1.2f, 0, 0), Vector2.one, TagName.Weights);
            bar.firstContainer2 = Zone("Left", go.transform, new Vector3(-1.2f, 0, 0), Vector2.one, TagName.Weights);
            bar.barBellSrRight = Sprite(bar.firstContainer1.gameObject, "hint", Vector2.one, 19);
            bar.barBellSrLeft = Sprite(bar.firstContainer2.gameObject, "hint", Vector2.one, 19);
            // Both slot hints start hidden. The tests expect them to show only while a weight is
            // being dragged.
            bar.barBellSrRight.enabled = bar.barBellSrLeft.enabled = false;
            rest = Zone("Rest", null, new Vector3(-2.5f, 1, 0), Vector2.one, TagName.Bar);
            bar.barBell = rest.transform;
            bar.barBellSrBar = Sprite(rest.gameObject, "bar hint", Vector2.one, 4);
            wall = Zone("Wall", null, new Vector3(-2.5f, 3, 0), Vector2.one, TagName.BarsOnWall);
            bar.onWallContainer = new[] { wall.transform };
            // A bit mask with only the pick layer's bit set.
            bar.rayCastFilter = 1 << PickLayer;
        }

        Weights Weight(float x, bool big)
        {
            var w = Item("Weight", new Vector3(x, -2.7f, 0), new Vector2(0.4f, 0.4f), TagName.Weights).gameObject.AddComponent<Weights>();
            w.bigWeight = big;
            // This is Unity's object truth test. Weights made in a setup without Barbell get no
            // Bars.
            if (bar)
                w.Bars = new[] { bar };
            return w;
        }

        static void Load(Weights w, Component slot)
        {
            Drag(At(w), At(slot));
            // Half a second lets the bar settle after the weight lands.
            Host.Run(0.5f);
        }

        /// <summary>
        /// Slot 1 is the Right zone and any other number is the Left zone. Callers use 3 - n to
        /// reach the other slot.
        /// </summary>
        Container Slot(int n) => n == 1 ? bar.firstContainer1 : bar.firstContainer2;

        PolygonCollider2D Box => bar.GetComponent<PolygonCollider2D>();

        bool Hint(int n) => Slot(n).GetComponent<SpriteRenderer>().enabled;

        // barbell
        [Theory]
        [InlineData(1, false, 6.5, -0.35f)]
        [InlineData(2, false, -6.5, -0.35f)]
        [InlineData(1, true, 7.5, -0.48f)]
        [InlineData(2, true, -7.5, -0.48f)]
        public void WeightsTiltBarBySizeBothLevelIt(int slot, bool big, double angle, float offset)
        {
            Weights kept = null, other = null;
            Start(h => { Barbell(h); kept = Weight(0, big); other = Weight(0.8f, !big); });
            Load(kept, Slot(slot));
            Assert.Equal(angle, Z(bar), 3);
            Assert.Equal(new Vector2(0, offset), Box.offset);
            Press(At(other));
            // While the second weight is held, only the empty slot shows its hint.
            Assert.True(Hint(3 - slot) && !Hint(slot));
            MoveTo(At(other), At(Slot(3 - slot)));
            Release();
            Host.Run(0.5f);
            Assert.Equal(0, Z(bar), 3);
            Assert.Equal(new Vector2(0, -0.53f), Box.offset);
            Assert.Equal(FloorY, Box.bounds.min.y, 3);
            Drag(At(other), Away);
            // Removing the second weight brings back the single-weight tilt and hides both hints.
            Assert.Equal(angle, Z(bar), 3);
            Assert.False(Hint(1) || Hint(2));
            Drag(At(kept), Away);
            Assert.Equal(0, Z(bar), 3);
            Assert.Equal(Vector2.zero, Box.offset);
            Host.Run(0.5f);
            Assert.Equal(FloorY, Box.bounds.min.y, 3); // pushed back out of the floor, not fallen through
        }

        [Fact]
        public void ReleasedBarGoesToRackStandOrFigure()
        {
            Weights w = null, v = null;
            var h = Start(h => { Barbell(h); w = Weight(0, false); v = Weight(0.8f, true); });
            Press(At(bar));
            // Pressing the bar shows the Rest stand and its hint.
            Assert.True(rest.enabled && bar.barBellSrBar.enabled);
            MoveTo(At(bar), At(wall));
            Release();
            Assert.Equal(wall.transform, bar.transform.parent);
            Assert.False(rest.enabled || bar.barBellSrBar.enabled);
            // On the wall rack the stand and its hint are off and the weight slots refuse
            // everything. Moving the bar back to the stand opens them again.
            Assert.True(bar.firstContainer2.DoNotAcceptAnything);
            Drag(At(bar), At(rest));
            Assert.Equal(rest.transform, bar.transform.parent);
            Assert.False(bar.barBellSrBar.enabled || bar.firstContainer1.DoNotAcceptAnything);
            float y = bar.transform.position.y;
            Load(w, bar.firstContainer1);
            Load(v, bar.firstContainer2);
            Drag(At(v), Away);
            Drag(At(w), Away);
            // Loading and unloading two weights must leave the bar at the same height on the
            // stand.
            Assert.Equal(y, bar.transform.position.y, 3); // two weights on and off: no drift
            Load(w, bar.firstContainer1);
            Press(Box.bounds.center);
            // With a weight on, pressing the bar hides the wall rack. Once the weight is off, the
            // rack shows again.
            Assert.False(wall.gameObject.activeSelf);
            Release();
            Drag(At(w), Away);
            Press(At(bar));
            Assert.True(wall.gameObject.activeSelf);
            Release();
            var hand = h.Mom.RightHand.container;
            Bring(h, new Vector2(0, -1));
            Drag(At(bar), At(h.Mom));
            // Dropped onto Mom, the bar goes into her left hand and her right hand is closed.
            // Pressing the bar again reopens the right hand.
            Assert.Equal(h.Mom.LeftHand.container.transform, bar.transform.parent);
            Assert.True(hand.DoNotAcceptAnything);
            Press(At(bar));
            Assert.False(hand.DoNotAcceptAnything);
        }

        [Fact]
        public void FilledSlotOpensNextLocksWeightBehind()
        {
            BoxCollider2D first = null, next = null;
            Weights a = null, b = null;
            Start(h =>
            {
                first = Zone("Slot", null, new Vector3(-3, 0, 0), Vector2.one, TagName.Weights).GetComponent<BoxCollider2D>();
                next = Zone("Slot", null, new Vector3(-2, 0, 0), Vector2.one, TagName.Weights).GetComponent<BoxCollider2D>();
                next.enabled = false;
                first.gameObject.AddComponent<WeightsController>().nextSlots = next.gameObject;
                next.gameObject.AddComponent<WeightsController>().backSlots = first.gameObject;
                (a, b) = (Weight(0, false), Weight(0.8f, false));
            });
            Load(a, first);
            // Each filled slot disables itself and enables the next one.
            Assert.True(!first.enabled && next.enabled);
            Load(b, next);
            // Filling the next slot locks the weight behind it by disabling that weight's
            // collider.
            Assert.False(a.GetComponent<BoxCollider2D>().enabled || next.enabled);
            Drag(At(b), Away);
            // Emptying the next slot unlocks the weight behind it, and emptying the first slot
            // returns both slots to their starting states.
            Assert.True(a.GetComponent<BoxCollider2D>().enabled && next.enabled);
            Drag(At(a), Away);
            Assert.True(first.enabled && !next.enabled);
        }

        // dumbbell
        [Fact]
        public void DumbbellLeansOnRackUprightWhenPicked()
        {
            Dumbell bell = null;
            Start(h =>
            {
                Zone("Rack", null, Spot, Vector2.one, TagName.Dumbell);
                bell = Item("Dumbell", new Vector3(-1, -2.8f, 0), new Vector2(0.8f, 0.3f), TagName.Dumbell).gameObject.AddComponent<Dumbell>();
            });
            Drag(At(bell), Spot);
            // On the rack the dumbbell leans at 41 degrees, and pressing it puts it back to 0.
            Assert.Equal(41, Z(bell), 3);
            Press(Spot);
            Assert.Equal(0, Z(bell), 3);
        }

        // gym machines
        [Theory]
        [InlineData("treadmill", "run", "idle")]
        [InlineData("chest", "Start", "Stop")]
        public void MachineRunsWhileFigureIsIn(string kind, string on, string off)
        {
            Animator anim = null;
            ParticleSystem fx = null;
            SpriteRenderer light = null;
            var h = Start(h =>
            {
                var go = Obj(kind, null, Spot);
                go.AddComponent<BoxCollider2D>().size = new Vector2(3, 4);
                // disableMove keeps the machine in place when its button area is clicked.
                Pick(go).disableMove = true;
                // The chest machine's seat is a sitting area, while the treadmill's is a standing
                // area.
                Zone("Seat", go.transform, Vector3.zero, Vector2.one, kind == "chest" ? TagName.SittingArea : TagName.StandingArea);
                fx = Obj("Dust", go.transform, Vector3.zero).AddComponent<ParticleSystem>();
                var clip = Clip(h, kind);
                anim = go.AddComponent<Animator>();
                if (kind == "treadmill")
                {
                    var mill = go.AddComponent<ThreadMill>();
                    (mill.sound, mill.particleEffect, mill.Anim, mill.AnimatinName1, mill.AnimatinName2) = (clip, fx, anim, on, off);
                    mill.onButton = light = Sprite(go, "on", Vector2.one, 6);
                    light.enabled = false;
                }
                else
                {
                    var chest = go.AddComponent<ChestMachine>();
                    (chest.sound, chest.particleEffect) = (clip, fx);
                }
            });
            var button = Spot + Vector2.one;
            // This click comes before anyone is on the machine. For the treadmill, the light is
            // still off after Bring, so that click does nothing. The chest machine starts as soon
            // as the figure is in.
            Click(button);
            Bring(h, Spot);
            if (light)
            {
                Assert.Equal("True False", Sweat(h));
                Assert.False(light.enabled || fx.isPlaying || Played(kind));
                Click(button);
                Assert.True(light.enabled);
            }
            Assert.Equal("True True", Sweat(h));
            Assert.True(fx.isPlaying && Played(kind));
            Assert.Equal(on, anim.CurrentState);
            Drag(Spot, Away);
            Assert.Equal("False False", Sweat(h));
            // light is null for the chest machine, so the light check applies only to the
            // treadmill.
            Assert.False(fx.isPlaying || light && light.enabled);
            Assert.Equal(off, anim.CurrentState);
            Assert.Contains("sound stop " + kind, Reports);
            Host.Run(1);
            // One second after the figure leaves, the dust particle object is inactive.
            Assert.False(fx.gameObject.activeSelf);
        }

        [Fact]
        public void TrampolineBouncesFigureUntilPicked()
        {
            var h = Start(h => Zone("Pad", null, Spot, Vector2.one, TagName.StandingArea).gameObject.AddComponent<Trambulin>().sound = Clip(h, "boing"));
            Bring(h, Spot);
            Host.Run(0.38f);
            // About 0.38 seconds after landing on the pad, Mom's local height is between 2.4 and
            // 2.5. By 0.8 seconds the boing has played.
            Assert.InRange(h.Mom.transform.localPosition.y, 2.4f, 2.5f);
            Host.Run(0.42f);
            Assert.True(Played("boing"));
            var at = At(h.Mom);
            Press(at);
            Host.Frames(10);
            // Once pressed she stays at the pressed point for ten frames, so the bouncing has
            // stopped.
            Assert.Equal(at, At(h.Mom));
        }
    }
}
