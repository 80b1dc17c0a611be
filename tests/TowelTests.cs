/*
 * Tests for the towel props: two interchangeable head-towel components, a neck towel, a sweat band
 * and a white towel. Each test builds a fresh house, brings figures out of the menu onto the
 * floor, then drives the pointer through World's Press, MoveTo, Release and Drag helpers. For the
 * head towels, Build must run first, because it creates the towel and gives whichever component
 * the theory picks the same sprite and sounds, so both components go through identical steps.
 * Checks cover parent transform, sprite identity, collider size, hair visibility and the sound
 * lines written to Reports.
 */
using UnityEngine;
using Xunit;
using Zalmera.Example;
using static Zalmera.Tests.HeadProps;

namespace Zalmera.Tests
{
    public class TowelTests : World
    {
        /// <summary>
        /// Every towel component gets this one instance as its worn sprite, so Assert.Same can tell
        /// worn from folded by identity.
        /// </summary>
        readonly Sprite worn = new Sprite("towel worn", Vector2.one);
        House h;
        PickController towel;

        /// <summary>
        /// The two components take the same values through differently named fields, so each theory
        /// runs once against each of them.
        /// </summary>
        void Build(bool towelHead)
        {
            h = Start(x =>
            {
                // The folded collider is 1 by 0.4, and that is the size checked again once the
                // towel is taken off.
                towel = House.Item("Towel", Floor, new Vector2(1, 0.4f), TagName.CharHat);
                // Clip adds the clips to the house's sound effects, and their names must match
                // what Played looks for.
                AudioClip on = Clip(x, "towel on"), off = Clip(x, "towel off");
                if (towelHead)
                {
                    var t = towel.gameObject.AddComponent<TowelHead>();
                    (t.OnHead, t.putOnSound, t.takeOffSound) = (worn, on, off);
                }
                else
                {
                    var t = towel.gameObject.AddComponent<HeadTowel>();
                    (t.onHat, t.putOnSound, t.takeOffSound) = (worn, on, off);
                }
            });
        }

        /// <summary>
        /// Takes the head position from the HeadChilds child rather than the figure's root
        /// transform.
        /// </summary>
        static Vector2 Head(CharController c) => c.GetComponentInChildren<HeadChilds>().transform.position;

        /// <summary>
        /// Allows 0.001 units of difference, and the failure message shows both points.
        /// </summary>
        static void Near(Vector3 want, Vector3 got) => Assert.True((got - want).magnitude < 1e-3f, want + " != " + got);

        // head towels
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TowelSnapsNearAHeadHidingTheHairAndIsWornOnTheHat(bool towelHead)
        {
            Build(towelHead);
            Out(h, h.Mom, 0);
            var sr = towel.MainSprite;
            var folded = sr.sprite;
            var box = towel.GetComponent<BoxCollider2D>();
            // The near point sits 1 unit to the right of Mom's head, close enough for the towel to
            // snap.
            Vector2 near = Head(h.Mom) + new Vector2(1, 0), hat = Hat(h.Mom);

            Press(Floor);
            MoveTo(Floor, near);
            // The towel snaps to the hat point while it is still held, before any release.
            Near(hat, towel.transform.position);
            Assert.Same(worn, sr.sprite);
            Assert.False(Hair(h.Mom).enabled);
            // Moving away undoes the snap during the drag: the towel folds and the hair shows
            // again.
            MoveTo(near, Away);
            Assert.Same(folded, sr.sprite);
            Assert.True(Hair(h.Mom).enabled);
            MoveTo(Away, near);
            Release(); // where the towel is shown, on the hat, with the pointer beside it
            Assert.Same(h.Mom.Hat.container.transform, towel.transform.parent);
            // Once worn, the towel's collider takes the size of the hat container's collider.
            Assert.Equal(h.Mom.Hat.container.GetComponent<BoxCollider2D>().size, box.size);
            Assert.True(Played("towel on"));

            Drag(hat, Away);
            Assert.True(Played("towel off"));
            Assert.Same(folded, sr.sprite);
            Assert.Equal(new Vector2(1, 0.4f), box.size);
            Assert.True(Hair(h.Mom).enabled);
            // Puts the house's own hat on Mom first, so the next pass of the towel meets a hatted
            // head.
            Drag(h.Hat.transform.position, hat);
            Drag(Away, near);
            Drag(near, Away);
            Assert.False(Hair(h.Mom).enabled); // passing a hatted head leaves its hair under the hat
        }

        // the head nearest the pointer, within 2 units of it, takes the towel held off its centre
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void HeadNearestThePointerTakesTheTowelAndTheLastHeadGetsItsHairBack(bool towelHead)
        {
            Build(towelHead);
            Out(h, h.Mom, 0);
            Out(h, h.Boy, 3);
            // The grip is 0.45 to the left of the towel's centre. The end point is 1.8 to the
            // right of the Boy's head, still inside the 2-unit reach.
            Vector2 grip = Floor - new Vector2(0.45f, 0), end = Head(h.Boy) + new Vector2(1.8f, 0);

            Press(grip);
            MoveTo(grip, Head(h.Mom));
            Near(Hat(h.Mom), towel.transform.position);
            // Crossing from Mom to the Boy moves the snap target, and Mom's hair comes back.
            MoveTo(Head(h.Mom), end);
            Near(Hat(h.Boy), towel.transform.position);
            Assert.True(Hair(h.Mom).enabled);
            Assert.False(Hair(h.Boy).enabled);
            Release();

            // a head wearing a hat is passed over on release as while dragged
            Drag(h.Hat.transform.position, Hat(h.Mom));
            // The drop point is 0.5 from Mom's head, but she wears a hat. Her hat container keeps
            // its single child and the towel ends with no parent.
            Drag(Hat(h.Boy), Head(h.Mom) + new Vector2(0.5f, 0));
            Assert.Equal(1, h.Mom.Hat.container.transform.childCount);
            Assert.Null(towel.transform.parent);
            // With its hair moved off the container, the Boy still takes the towel. The last check
            // shows no error was reported along the way.
            Hair(h.Boy).transform.SetParent(null); // no hair: the towel still snaps and sits there
            Drag(towel.transform.position, Head(h.Boy));
            Assert.Same(h.Boy.Hat.container.transform, towel.transform.parent);
            Assert.DoesNotContain(Reports, r => r.StartsWith("error"));
        }

        /// <summary>
        /// A towel tagged for both neck and left hand, with the shared worn sprite as its draped
        /// look.
        /// </summary>
        PickController NeckTowel(Vector2 at)
        {
            var t = House.Item("Neck Towel", at, new Vector2(1, 0.4f), TagName.CharNeck, TagName.CharHandL);
            t.gameObject.AddComponent<NeckTowel>().onNeck = worn;
            return t;
        }

        // neck towel and sweat band; the draped towel's scale follows the figure's type, a dad's keeps its own
        [Theory]
        [InlineData(CharController.CharacterType.MOM, 0.93f)]
        [InlineData(CharController.CharacterType.TEENGIRL, 0.67f)]
        [InlineData(CharController.CharacterType.GIRL, 0.6f)]
        [InlineData(CharController.CharacterType.DAD, 1f)]
        public void NeckTowelDrapesOnTheNeckAndFoldsWhenPickedAndSweatBandSoundsOnTheHat(CharController.CharacterType type, float scale)
        {
            CharController c = null;
            PickController t = null, band = null;
            h = Start(x =>
            {
                // The figure starts at x 2, and Out then moves it to x 0.
                c = House.Character("X", type, new Vector3(2, 0, 0));
                t = NeckTowel(Floor);
                band = House.Item("Band", Floor - new Vector2(1.5f, 0), new Vector2(0.8f, 0.4f), TagName.CharHat);
                band.gameObject.AddComponent<SweatBand>().putOnSound = Clip(x, "band on");
            });
            Out(h, c, 0);
            var sr = t.MainSprite;
            var folded = sr.sprite;
            var box = t.GetComponent<BoxCollider2D>();
            var neck = c.Neck.container;

            Drag(Floor, neck.transform.position);
            Assert.Same(neck.transform, t.transform.parent);
            Assert.Same(worn, sr.sprite);
            Assert.Equal(neck.GetComponent<BoxCollider2D>().size, box.size);
            // Draped, the collider is moved 0.75 down from the transform, so it no longer centres
            // on the towel's position.
            Assert.Equal(new Vector2(0, -0.75f), box.offset);
            Assert.Equal(new Vector3(scale, scale, scale), t.transform.localScale);
            // The drag starts at the collider's centre because the offset has moved it away from
            // the transform position.
            Drag(box.bounds.center, Away);
            Assert.Same(folded, sr.sprite);
            Assert.Equal(new Vector2(1, 0.4f), box.size);
            Assert.Equal(Vector2.zero, box.offset);
            Assert.Equal(Vector3.one, t.transform.localScale);

            Drag(band.transform.position, Hat(c));
            Assert.True(Played("band on"));
        }

        // a towel the scene puts on a neck starts draped; in a hand it stays folded
        [Fact]
        public void NeckTowelIsDrapedOnlyOnANeck()
        {
            PickController onNeck = null, inHand = null;
            h = Start(x =>
            {
                onNeck = NeckTowel(Vector2.zero);
                // Placed under Mom's neck container before the first frames run and made kinematic
                // like an item in a slot. It is then checked right after Start, with no drag.
                onNeck.transform.SetParent(x.Mom.Neck.container.transform, false);
                onNeck.GetComponent<Rigidbody2D>().isKinematic = true;
                inHand = NeckTowel(Floor);
            });
            Assert.Same(worn, onNeck.MainSprite.sprite);
            Assert.Equal(h.Mom.Neck.container.GetComponent<BoxCollider2D>().size, onNeck.GetComponent<BoxCollider2D>().size);
            Out(h, h.Mom, 0);
            Drag(Floor, h.Mom.LeftHand.container.transform.position);
            Assert.Same(h.Mom.LeftHand.container.transform, inHand.transform.parent);
            // Held in the left hand, the towel keeps its folded sprite.
            Assert.NotSame(worn, inHand.MainSprite.sprite);
        }

        // white towel
        [Fact]
        public void WhiteTowelUnfoldsOverAFigureWithALoopingSoundAndFoldsAwayOrReleased()
        {
            WhiteTowel w = null;
            h = Start(x =>
            {
                var t = House.Item("White Towel", Floor, new Vector2(1, 0.4f));
                w = t.gameObject.AddComponent<WhiteTowel>();
                w.unFoldedTowel = worn;
                w.soundToPlay = Clip(x, "rub");
                // The filter is a layer mask with only the pick layer's bit set.
                w.rayCastFilter = 1 << House.PickLayer;
                w.offset = new Vector2(0, -0.6f);
            });
            Out(h, h.Mom, 0);
            var sr = w.GetComponent<SpriteRenderer>();
            var folded = sr.sprite;
            var sound = w.GetComponentInChildren<AudioSource>();
            // A point 0.9 above x 0, over Mom, who is brought out to x 0.
            var over = new Vector2(0, 0.9f);

            Press(Floor);
            MoveTo(Floor, over);
            // Runs on once more before checking the unfolded sprite, the 20-degree tilt and the
            // sound.
            Host.Run(1);
            Assert.Same(worn, sr.sprite);
            Assert.Equal(20, w.transform.eulerAngles.z, 3);
            Assert.True(sound.isPlaying);
            // The looping sound was reported as started only once.
            Assert.Single(Reports, r => r.StartsWith("sound play rub"));
            MoveTo(over, Away);
            Assert.Same(folded, sr.sprite);
            Assert.Equal(0, w.transform.eulerAngles.z, 3);
            Assert.False(sound.isPlaying);
            // Moving back over the figure starts the sound again. Releasing there still folds the
            // towel and stops the sound.
            MoveTo(Away, over);
            Assert.True(sound.isPlaying);
            Release();
            Assert.Same(folded, sr.sprite);
            Assert.Equal(0, w.transform.eulerAngles.z, 3);
            Assert.False(sound.isPlaying);
        }
    }

    // Shared by the towel and hair tests.
    static class HeadProps
    {
        /// <summary>
        /// Floor is 0.2 above the house's floor line at x -3, where the towels are placed. Away is
        /// at height 0 on the same x.
        /// </summary>
        internal static readonly Vector2 Floor = new Vector2(-3, House.FloorY + 0.2f), Away = new Vector2(-3, 0);

        /// <summary>
        /// The hair sprite is taken as the first child of the figure's hair container.
        /// </summary>
        internal static SpriteRenderer Hair(CharController c) => c.Hair.container.transform.GetChild(0).GetComponent<SpriteRenderer>();

        // Takes a figure out of the shown menu in one move, to x on the floor.
        internal static void Out(House h, CharController c, float x)
        {
            // Shows the panel, presses on the figure, moves to (x, -1) and releases, with a frame
            // between steps. It then runs on so the figure settles.
            h.Panel.Show();
            Host.Frame();
            Host.PointerDown(c.transform.position);
            Host.Frame();
            Host.PointerMove(new Vector2(x, -1));
            Host.Frame();
            Host.PointerUp();
            Host.Run(1);
        }

        /// <summary>
        /// The world position of the figure's hat container, where head towels and bands snap.
        /// </summary>
        internal static Vector2 Hat(CharController c) => c.Hat.container.transform.position;
    }
}
