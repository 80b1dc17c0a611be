/*
 * Tests how the shoe pair behaves when it is put on a figure's feet, taken off, and carried
 * through chair, bed and standing stances. Everything is driven by drags. Out takes a figure out
 * through the panel and drops it at the origin. Wear then drags the pair onto that figure's feet
 * container, and Move drags the figure to a seat or back to the origin. Assertions read the pair's
 * transform, its BoxCollider2D size and the shoe renderers exposed by h.ShoePair.
 */
using UnityEngine;
using Xunit;
using Zalmera.Example;

namespace Zalmera.Tests
{
    public class ShoeTests : World
    {
        /// <summary>
        /// Assigned at the start of each test; the properties below read through it and fail before
        /// it is set.
        /// </summary>
        House h;

        Shoe S => h.ShoePair;
        Transform Pair => h.Shoes.transform;
        Vector2 Box => h.Shoes.GetComponent<BoxCollider2D>().size;

        /// <summary>
        /// Toggles the panel and waits one frame for it to show. Then drags the figure to the
        /// origin and runs one second so it settles before the next step.
        /// </summary>
        void Out(CharController c)
        {
            h.Panel.ShowOrHide();
            Host.Frame();
            Drag(c.transform.position, Vector2.zero);
            Host.Run(1);
        }

        void Wear(CharController c)
        {
            Out(c);
            Drag(Pair.position, c.Feet.container.transform.position);
        }

        /// <summary>
        /// A null target sends the figure back to the origin, which the tests use to return it to a
        /// standing pose.
        /// </summary>
        void Move(CharController c, Component to) => Drag(c.transform.position, to != null ? to.transform.position : Vector3.zero);

        /// <summary>
        /// true requires both on-renderers enabled and both off-renderers disabled, and false
        /// requires the exact inverse, so a mixed state fails either way.
        /// </summary>
        void Worn(bool on) => Assert.True(S.leftShoeOn.enabled == on && S.rightShoeOn.enabled == on
            && S.leftShoeOff.enabled != on && S.rightShoeOff.enabled != on);

        /// <summary>
        /// Compares z Euler angles to three decimal places. Unity reports these angles in 0..360,
        /// so a tilt of -20 reads as 340.
        /// </summary>
        void Pose(float left, float right)
        {
            Assert.Equal(left, S.leftShoeOn.transform.eulerAngles.z, 3);
            Assert.Equal(right, S.rightShoeOn.transform.eulerAngles.z, 3);
        }

        // shoes
        [Fact]
        public void ShoesIntoFeetAreWornAndPosedForTheStance()
        {
            h = Start();
            Out(h.Mom);
            Move(h.Mom, h.Chair);
            Drag(Pair.position, h.Mom.Feet.container.transform.position);
            Worn(true);
            // Values for the adult pair when worn: scale 0.93, collider 0.9 by 0.3, z -0.01, and
            // tilts of 20 and 340 on the chair.
            Assert.Equal(new Vector3(0.93f, 0.93f, 1), Pair.localScale);
            Assert.Equal(new Vector2(0.9f, 0.3f), Box);
            Assert.Equal(-0.01f, Pair.position.z, 4);
            Pose(20, 340);
            Assert.Equal(new Vector3(-0.25f, 0.05f, 0), S.leftShoeOn.transform.localPosition);
        }

        [Fact]
        public void KidPairWornAtLoadOrPutOnIsSmallerAndTiltsMore()
        {
            h = Start(x =>
            {
                // The pair starts parented to the boy's feet with a kinematic body, so it is worn
                // from load without any drag.
                x.Shoes.transform.SetParent(x.Boy.Feet.container.transform, false);
                x.Shoes.transform.localPosition = Vector3.zero;
                x.Shoes.GetComponent<Rigidbody2D>().isKinematic = true;
            });
            Out(h.Boy);
            Assert.Equal(-0.01f, Pair.position.z, 4);
            Assert.Equal(new Vector2(0.9f, 0.3f), Box);
            Move(h.Boy, h.Chair);
            // On the chair the kid pair tilts 28 and 332, more than the adult pair's 20 and 340.
            // It keeps that pose after being dropped and put back on at scale 0.6.
            Pose(28, 332);
            var feet = h.Boy.Feet.container.transform.position;
            Drag(feet, Vector2.zero);
            Drag(Pair.position, feet);
            Assert.Equal(new Vector3(0.6f, 0.6f, 1), Pair.localScale);
            Pose(28, 332);
        }

        [Fact]
        public void PickedShoesAreALoosePairNoLongerPosed()
        {
            // Parenting the pair to a CharFeet-tagged shelf zone makes it start off any figure,
            // with the loose collider of 0.8 by 0.3.
            h = Start(x => x.Shoes.transform.SetParent(House.Zone("Shelf", null, x.Shoes.transform.position, Vector2.one, TagName.CharFeet).transform));
            Assert.Equal(new Vector2(0.8f, 0.3f), Box); // starting on a shelf: the loose pair's collider
            Wear(h.Mom);
            Drag(Pair.position, new Vector2(-1.5f, -2));
            Worn(false);
            Assert.Equal(Vector3.one, Pair.localScale);
            Assert.Equal(new Vector2(0.8f, 0.3f), Box);
            Move(h.Mom, h.Chair);
            // Moving the figure after its shoes were pulled away must not log any report starting
            // with "error".
            Assert.DoesNotContain(Reports, r => r.StartsWith("error"));
        }

        [Fact]
        public void SleepingPoseThenStandingPose()
        {
            h = Start();
            Wear(h.Mom);
            Move(h.Mom, h.Bed);
            // In bed the shoes lie at 90 and 270 with no mirroring. Standing up resets both to 0,
            // mirrors the right shoe with an x scale of -1, and widens the left offset from -0.1
            // to -0.2.
            Pose(90, 270);
            Assert.Equal(Vector3.one, S.rightShoeOn.transform.localScale);
            Assert.Equal(new Vector3(-0.1f, 0, 0), S.leftShoeOn.transform.localPosition);
            Move(h.Mom, null);
            Pose(0, 0);
            Assert.Equal(new Vector3(-1, 1, 1), S.rightShoeOn.transform.localScale);
            Assert.Equal(new Vector3(-0.2f, 0, 0), S.leftShoeOn.transform.localPosition);
            Assert.Equal(new Vector3(0.2f, 0, 0), S.rightShoeOn.transform.localPosition);
        }

        [Fact]
        public void HideShoeHidesTheFeetWhileInside()
        {
            // HideShoe on the bed deactivates the feet container while the figure is inside and
            // reactivates it once the figure leaves.
            h = Start(x => x.Bed.gameObject.AddComponent<HideShoe>());
            Out(h.Mom);
            Move(h.Mom, h.Bed);
            Assert.False(h.Mom.Feet.container.gameObject.activeSelf);
            Move(h.Mom, null);
            Assert.True(h.Mom.Feet.container.gameObject.activeSelf);
        }
    }
}
