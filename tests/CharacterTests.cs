/*
 * Checks stances, what characters hold in their hands, how held items behave, and the characters
 * menu. Each test builds a House through Start, optionally with a setup callback that adds props
 * before play begins. It then drives the pointer with Press, MoveTo, Release and Drag, and lets
 * time pass through Host. Most tests first call Out to bring a character from the menu to a spot
 * and let it land. After that they compare sprites, parents, rotations and recorded events. The
 * helpers turn a Z rotation into a signed angle and compare vectors within 0.001, so a clockwise
 * tilt reads as -30 and not 330.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zalmera.Example;
using static Zalmera.CharController;

namespace Zalmera.Tests
{
    public class CharacterTests : World
    {
        /// <summary>
        /// Points the tests drag between. The assertions show that Chair and Bed lie over a sitting
        /// and a sleeping area, and that Spot and Air leave a character standing. Drop is a free
        /// place to let items fall.
        /// </summary>
        static readonly Vector2 Spot = new Vector2(0, -1.2f), Chair = new Vector2(2.8f, -2.2f), Bed = new Vector2(7.2f, -2.5f), Air = new Vector2(5, 0), Drop = new Vector2(-2.5f, 0);

        /// <summary>Takes a character out of the shown menu and lets it land.</summary>
        static void Out(House h, CharController c, Vector2 to)
        {
            FromMenu(h, c.transform.position, to);
            // One second passes so the character has landed before callers check its stance or
            // parent.
            Host.Run(1);
        }

        /// <summary>
        /// The item is 0.4 by 0.3, centred 0.3 above FloorY, and carries every tag passed in kinds.
        /// </summary>
        static PickController Thing(string name, float x, params TagName[] kinds)
        {
            return House.Item(name, new Vector3(x, House.FloorY + 0.3f, 0), new Vector2(0.4f, 0.3f), kinds);
        }

        static CharController Baby()
        {
            return House.Character("BABY", CharacterType.BABYBOY, new Vector3(-6, House.FloorY + 0.7f, 0));
        }

        /// <summary>
        /// eulerAngles.z lies in [0, 360). Values above 180 are shifted down by 360, so 330 becomes
        /// -30 while 30 stays 30, and the rotation asserts can use signed angles.
        /// </summary>
        static float Z(Component c)
        {
            float z = c.transform.eulerAngles.z;
            return z > 180 ? z - 360 : z;
        }

        static void Near(Vector3 want, Vector3 got)
        {
            // Exact equality is not used because positions built from rotations and offsets carry
            // float error. The message prints both vectors when the check fails.
            Assert.True((got - want).magnitude < 1e-3f, want + " != " + got);
        }

        // stances
        [Fact]
        public void CharacterSitsOverAChairSleepsOverABedAndStandsElsewhere()
        {
            OutfitSprites dress = null;
            // The dress is added under Mom's outfit container and given three sprites. This lets
            // the test see whether the outfit swaps together with the body sprite.
            var h = Start(x =>
            {
                var go = House.Obj("Dress", x.Mom.Outfit.container.transform, Vector3.zero);
                House.Sprite(go, "dress", Vector2.one, House.CharacterOrder + 1);
                dress = go.AddComponent<OutfitSprites>();
                dress.standing = go.GetComponent<SpriteRenderer>().sprite;
                dress.sitting = new UnityEngine.Sprite("dress sitting", Vector2.one);
                dress.sleeping = new UnityEngine.Sprite("dress sleeping", Vector2.one);
            });
            Out(h, h.Mom, Spot);
            // Subscribing after Out keeps the landing out of the list, so only the changes made by
            // this drag are recorded.
            var stances = new List<StanceTypes>();
            h.Mom.OnChangeState += stances.Add;
            var body = h.Mom.GetComponent<PickController>().MainSprite;
            var dressSprite = dress.GetComponent<SpriteRenderer>();
            var eyes = h.Mom.GetComponentInChildren<EyeBlinking>().GetComponent<SpriteRenderer>();
            Transform left = h.Mom.LeftHand.container.transform, feet = h.Mom.Feet.container.transform;

            // A single press is held from Spot through the chair, bed, air and back to the chair.
            // At each stop the body and the dress must show the sprite for the same stance.
            Press(Spot);
            MoveTo(Spot, Chair);
            Assert.Same(h.Mom.Sitting, body.sprite);
            Assert.Same(dress.sitting, dressSprite.sprite);
            Near(h.Mom.LeftHand.sitOffset, left.localPosition);
            Near(h.Mom.Feet.sitOffset, feet.localPosition);
            MoveTo(Chair, Bed);
            Assert.Same(h.Mom.Sleeping, body.sprite);
            Assert.Same(dress.sleeping, dressSprite.sprite);
            // Sleeping hides the left hand, turns the whole character 90 degrees and enables the
            // eyes renderer. Standing in Air reverses all three.
            Assert.False(left.gameObject.activeSelf);
            Assert.Equal(90, h.Mom.transform.eulerAngles.z, 3);
            Assert.True(eyes.enabled);
            MoveTo(Bed, Air);
            Assert.Same(h.Mom.Standing, body.sprite);
            Assert.Same(dress.standing, dressSprite.sprite);
            Assert.True(left.gameObject.activeSelf);
            Assert.Equal(0, h.Mom.transform.eulerAngles.z, 3);
            Assert.False(eyes.enabled);
            MoveTo(Air, Chair);
            Release();
            // Releasing over the chair parents the character to it.
            Assert.Same(h.Chair.transform, h.Mom.transform.parent);
            // There are four moves but five changes, because going straight from the chair to the
            // bed passes through STANDING before SLEEPING.
            Assert.Equal(new[] { StanceTypes.SITTING, StanceTypes.STANDING, StanceTypes.SLEEPING, StanceTypes.STANDING, StanceTypes.SITTING }, stances);
        }

        [Fact]
        public void CharacterStartingOnAChairSits()
        {
            // Start's second argument gives a single frame. The character is parented to the chair
            // before that frame, so SITTING must come from the parent the character starts with.
            var h = Start(x => x.Mom.transform.SetParent(x.Chair.transform), 1);
            Assert.Equal(StanceTypes.SITTING, h.Mom.CurrentStance);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ASeatInUseLeavesTheCharacterStanding(bool bed)
        {
            PickController cushion = null;
            // The cushion carries both area tags, so it can occupy the chair or the bed, whichever
            // the case picks.
            var h = Start(x => cushion = Thing("Cushion", -1.5f, TagName.SittingArea, TagName.SleepingArea));
            Vector2 seat = bed ? Bed : Chair;
            // The cushion goes onto the chosen seat before Mom comes out, so that seat is taken
            // when she is moved onto it.
            Drag(cushion.transform.position, seat);
            Out(h, h.Mom, Spot);
            Vector2 other = bed ? Chair : Bed;
            Press(Spot);
            MoveTo(Spot, other);
            MoveTo(other, seat, 1); // straight from the other seat: upright again, even off a bed
            Assert.Equal(StanceTypes.STANDING, h.Mom.CurrentStance);
            Assert.Same(h.Mom.Standing, h.Mom.GetComponent<PickController>().MainSprite.sprite);
            // In the bed case she arrives from the chair, and in the chair case from the bed,
            // where she was turned 90 degrees. Either way the Z rotation must be back to 0.
            Assert.Equal(0, Z(h.Mom), 3);
        }

        [Fact]
        public void BlinksDoNotPileUpAfterStanceChanges()
        {
            var h = Start();
            Out(h, h.Mom, Spot);
            var eyes = h.Mom.GetComponentInChildren<EyeBlinking>().GetComponent<SpriteRenderer>();
            Press(Spot);
            // Three round trips change stance six times in quick succession before the press is
            // released.
            for (int i = 0; i < 3; i++)
            {
                MoveTo(Spot, Chair, 1);
                MoveTo(Chair, Spot, 1);
            }
            Release();
            int blinks = 0;
            float end = Time.time + 30;
            // was holds the renderer state from before each frame. Only a change from disabled to
            // enabled is counted, so each blink counts once however many frames it lasts.
            for (bool was = eyes.enabled; Time.time < end; was = eyes.enabled)
            {
                Host.Frame();
                if (eyes.enabled && !was)
                    blinks++;
            }
            // Two or three blinks in 30 seconds is the expected count. A higher count means the
            // stance changes left extra blinking running.
            Assert.InRange(blinks, 2, 3);
        }

        // hands
        [Fact]
        public void BabyDroppedInMomsHandIsCarriedTilted()
        {
            CharController baby = null;
            var h = Start(x => baby = Baby());
            Out(h, h.Mom, Spot);
            Vector2 from = baby.transform.position, hand = h.Mom.LeftHand.container.transform.position;
            Press(from);
            MoveTo(from, hand);
            // While the baby is only hovered over Mom's left hand, it already shows the -30 degree
            // tilt.
            Assert.Equal(-30, Z(baby), 3);
            Vector2 body = h.Mom.Outfit.container.transform.position;
            MoveTo(hand, body);
            Assert.Equal(0, Z(baby), 3); // her outfit zone is not one a baby goes into
            MoveTo(body, hand);
            Release();
            Assert.Same(h.Mom.LeftHand.container.transform, baby.transform.parent);
            Assert.Equal(-30, Z(baby), 3);
            // The expected local position is the offset (-0.2, 0.5) rotated by the same -30
            // degrees about Z.
            Near(Quaternion.Euler(0, 0, -30) * new Vector3(-0.2f, 0.5f, 0), baby.transform.localPosition);
        }

        [Theory]
        [InlineData(false, true, 30)]
        [InlineData(true, true, 0)]
        [InlineData(true, false, 0)]
        public void BabyStaysOnlyInMomsHands(bool boy, bool right, float tilt)
        {
            CharController baby = null;
            var h = Start(x => baby = Baby());
            var holder = boy ? h.Boy : h.Mom;
            Out(h, holder, Spot);
            Transform hand = (right ? holder.RightHand : holder.LeftHand).container.transform;
            Vector2 from = baby.transform.position;
            Press(from);
            MoveTo(from, hand.position);
            Assert.Equal(tilt, Z(baby), 3);
            Release();
            Assert.Equal(tilt, Z(baby), 3);
            // Only Mom's hand parents the baby and makes its body kinematic. On Boy it is left
            // unparented with physics running.
            Assert.Equal(!boy, baby.transform.parent == hand);
            Assert.Equal(!boy, baby.GetComponent<Rigidbody2D>().isKinematic);
            if (!boy)
                Near(Quaternion.Euler(0, 0, 30) * new Vector3(0.2f, 0.5f, 0), baby.transform.localPosition);
        }

        [Fact]
        public void ItemTakenFromAHandIsUprightAgainAndAnIpadIsOnOnlyInAHand()
        {
            Ipad ipad = null;
            var h = Start(x =>
            {
                var pc = Thing("Ipad", -1.5f, TagName.CharHandR);
                // The item starts at 30 degrees. The test can then see that the hand keeps this
                // rotation and that dropping the item resets it to 0.
                pc.transform.rotation = Quaternion.Euler(0, 0, 30);
                ipad = pc.gameObject.AddComponent<Ipad>();
                ipad.turnedOnSprite = new UnityEngine.Sprite("ipad on", Vector2.one);
            });
            Out(h, h.Mom, Spot);
            var sr = ipad.GetComponent<SpriteRenderer>();
            // off is the sprite Thing gave the item, taken before any hand has touched it.
            var off = sr.sprite;
            Vector2 hand = h.Mom.RightHand.container.transform.position;
            Drag(ipad.transform.position, hand);
            Assert.Same(ipad.turnedOnSprite, sr.sprite);
            Assert.Equal(30, Z(ipad), 3);
            Drag(hand, Drop);
            Assert.Same(off, sr.sprite);
            Assert.Equal(0, Z(ipad), 3);
        }

        [Fact]
        public void InHandRotatePosesTheItemPerHandAndPerStance()
        {
            InHandRotate brush = null;
            var h = Start(x =>
            {
                brush = Thing("Brush", -1.5f, TagName.CharHandL, TagName.CharHandR).gameObject.AddComponent<InHandRotate>();
                brush.localPositionInLeftH = new Vector3(0.1f, 0, 0);
                brush.eulerAnglesInLeftH = new Vector3(0, 0, 20);
                brush.localPositionInRightH = new Vector3(-0.1f, 0, 0);
                brush.eulerAnglesInRightH = new Vector3(0, 0, -20);
                brush.localPositionInRightHSat = new Vector3(0, 0.1f, 0);
                brush.localScaleInRightHSat = new Vector3(0.8f, 0.8f, 1);
                brush.eulerAnglesInRightHSat = new Vector3(0, 0, 45);
                // Setup parents the brush to the right hand and makes it kinematic, so the test
                // starts with it already held.
                brush.transform.SetParent(x.Mom.RightHand.container.transform, false); // held from the start
                brush.GetComponent<Rigidbody2D>().isKinematic = true;
            });
            Out(h, h.Mom, Spot);
            Transform t = brush.transform;
            // Dragging from Spot to Chair moves Mom, not the brush. Her sitting switches the brush
            // to the right-hand sitting pose, including the 0.8 scale.
            Drag(Spot, Chair);
            Pose(t, brush.localPositionInRightHSat, brush.localScaleInRightHSat, 45);
            Drag(Chair, Spot);
            // The brush is moved from the right hand into the left hand. The left-hand pose uses
            // unit scale.
            Drag(t.position, h.Mom.LeftHand.container.transform.position);
            Pose(t, brush.localPositionInLeftH, Vector3.one, 20);
            Drag(t.position, h.Mom.RightHand.container.transform.position);
            Pose(t, brush.localPositionInRightH, Vector3.one, -20);
            // Sitting again after the hand change shows that the sitting pose is chosen anew each
            // time the stance changes.
            Drag(Spot, Chair);
            Pose(t, brush.localPositionInRightHSat, brush.localScaleInRightHSat, 45);
            Drag(Chair, Spot);
            Pose(t, brush.localPositionInRightH, Vector3.one, -20);
            Drag(t.position, Drop);
            Host.Run(1);
            // After the drop and a second to fall, the brush has no parent and its rotation is
            // back to 0.
            Assert.Null(t.parent);
            Assert.Equal(0, Z(brush), 3);
        }

        static void Pose(Transform t, Vector3 pos, Vector3 scale, float z)
        {
            Near(pos, t.localPosition);
            Near(scale, t.localScale);
            Assert.Equal(z, Z(t), 3);
        }

        [Fact]
        public void CashBillLooksFlatOnTheFloorAndHeldInAHand()
        {
            CashBill bill = null;
            var h = Start(x =>
            {
                bill = Thing("Bill", -1.5f, TagName.CharHandL).gameObject.AddComponent<CashBill>();
                bill.onFloorSprite = new UnityEngine.Sprite("bill floor", Vector2.one);
            });
            Out(h, h.Mom, Spot);
            var sr = bill.GetComponent<SpriteRenderer>();
            // held is the sprite Thing gave the bill, and the test expects it back once the bill
            // is in a hand.
            var held = sr.sprite;
            Drag(bill.transform.position, Drop);
            // The swap to the floor sprite is checked only after a second of falling, once the
            // bill has landed.
            Host.Run(1);
            Assert.Same(bill.onFloorSprite, sr.sprite);
            Drag(bill.transform.position, h.Mom.LeftHand.container.transform.position);
            Assert.Same(held, sr.sprite);
        }

        [Fact]
        public void ItemIsRescaledOnlyInTheFruitContainer()
        {
            RescaleOnRecieved kiwi = null;
            Start(x =>
            {
                // Both zones share the MixerFruit tag and size and differ only in name and
                // position. Only the drop into FruitContainer must apply newScale.
                House.Zone("Bowl", null, new Vector3(-4, 1, 0), Vector2.one, TagName.MixerFruit);
                House.Zone("FruitContainer", null, new Vector3(-2, 1, 0), Vector2.one, TagName.MixerFruit);
                kiwi = Thing("Kiwi", -1.5f, TagName.MixerFruit).gameObject.AddComponent<RescaleOnRecieved>();
                kiwi.newScale = new Vector3(0.5f, 0.5f, 1);
            });
            Drag(kiwi.transform.position, new Vector2(-4, 1));
            Assert.Equal(Vector3.one, kiwi.transform.localScale);
            Drag(new Vector2(-4, 1), new Vector2(-2, 1));
            Assert.Equal(kiwi.newScale, kiwi.transform.localScale);
        }

        // characters menu
        [Fact]
        public void AtStartEveryCharacterGoesToTheMenuOneFrameApart()
        {
            // With frames set to 0 nothing has run yet. The loop records the first frame in which
            // each character has any parent.
            var h = Start(frames: 0);
            var at = new Dictionary<CharController, int>();
            for (int f = 1; f <= 10; f++)
            {
                Host.Frame();
                foreach (var c in h.Characters)
                    if (c.transform.parent != null && !at.ContainsKey(c))
                        at[c] = f;
            }
            Assert.Same(h.MenuSlots[0], h.Mom.transform.parent);
            Assert.Same(h.MenuSlots[1], h.Boy.transform.parent);
            // Boy reaches his slot exactly one frame after Mom reaches hers.
            Assert.Equal(at[h.Mom] + 1, at[h.Boy]);
            // Mom is inactive in the hierarchy while she sits in the menu and the panel is not
            // shown.
            Assert.False(h.Mom.gameObject.activeInHierarchy);
        }

        static void Look(House h, bool home)
        {
            // Moving the camera to x = 40 takes the house out of view, and x = 0 brings it back.
            // The z of -10 keeps the camera in front of the scene.
            h.Cam.transform.position = new Vector3(home ? 0 : 40, 0, -10);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CharacterWhoseSpotLeavesTheViewGoesToTheMenuAndComesBackUnlessLocked(bool locked)
        {
            var h = Start();
            Out(h, h.Mom, Chair);
            // Mom's visibility object is her own child, so it moves with her onto the chair.
            Assert.Same(h.Mom.transform, h.Mom.visibilityObject.transform.parent);
            h.Panel.Hide();
            var box = h.Mom.GetComponent<BoxCollider2D>();
            // The collider is disabled beforehand. The test can then see the menu enable it and
            // the return to the chair restore the earlier disabled state.
            box.enabled = false;
            h.Mom.GetComponent<MenuLockItem>().IsLocked = locked;
            Look(h, false);
            Host.Run(0.5f);
            Look(h, true);
            // Half a second out of view is not enough. She is still on the chair after the view
            // returns.
            Host.Run(1);
            Assert.Same(h.Chair.transform, h.Mom.transform.parent);
            Look(h, false);
            // 1.1 seconds out of view sends her to menu slot 0, standing, with her collider
            // enabled.
            Host.Run(1.1f);
            Assert.Same(h.MenuSlots[0], h.Mom.transform.parent);
            Assert.Equal(StanceTypes.STANDING, h.Mom.CurrentStance);
            Assert.True(box.enabled);
            Look(h, true);
            Host.Frame();
            // One frame after the view returns, an unlocked character is back on the chair,
            // sitting, with her collider off again. A locked one stays in the menu and inactive.
            Assert.Same(locked ? h.MenuSlots[0] : h.Chair.transform, h.Mom.transform.parent);
            Assert.Equal(locked ? StanceTypes.STANDING : StanceTypes.SITTING, h.Mom.CurrentStance);
            Assert.Equal(locked, box.enabled);
            Assert.Equal(!locked, h.Mom.gameObject.activeInHierarchy);
            if (!locked)
                Near(Chair, h.Mom.transform.position);
        }

        [Theory]
        [InlineData(true, -7.6f, 0, true)]
        [InlineData(true, -6, -1, true)]
        [InlineData(true, -6, 2, false)]
        [InlineData(false, -7.6f, 0, false)]
        public void CharacterReleasedOverTheShownMenuOrLowOverNoGroundGoesIn(bool shown, float x, float y, bool goesIn)
        {
            var h = Start(x => x.Ground.size = new Vector2(10, 5));
            Out(h, h.Mom, Spot);
            if (!shown)
                h.Panel.Hide();
            Drag(Spot, new Vector2(x, y));
            Host.Frame();
            Assert.Equal(goesIn, h.Mom.transform.parent == h.MenuSlots[0]);
            // The menu sound is reported exactly in the cases where she goes in.
            Assert.Equal(goesIn, Played("character to menu"));
        }

        [Fact]
        public void PanelShowsOnToggleAndHidesItselfFiveSecondsLater()
        {
            var h = Start();
            var cam = h.Panel.Camera.gameObject;
            int shows = 0, hides = 0;
            h.Panel.onShow.AddListener(() => shows++);
            h.Panel.onHide.AddListener(() => hides++);
            h.Panel.ShowOrHide();
            Assert.True(h.Panel.anim.GetBool("isVisible"));
            Assert.True(h.Mom.gameObject.activeInHierarchy);
            Host.Run(0.4f);
            // onShow has not fired after 0.4 seconds but has fired once after 0.6.
            Assert.Equal(0, shows);
            Host.Run(0.2f);
            Assert.Equal(1, shows);
            Host.Run(4.5f);
            // About five seconds after showing, the panel has hidden itself, switched its camera
            // off and fired onHide once.
            Assert.False(h.Panel.anim.GetBool("isVisible"));
            Assert.False(cam.activeSelf);
            Assert.Equal(1, hides);
            h.Panel.Drag();
            Host.Run(3);
            // A second Drag three seconds after the first restarts the wait. The camera is still
            // off four seconds later and on 1.1 seconds after that, five seconds from the last
            // Drag.
            h.Panel.Drag();
            Host.Run(4);
            Assert.False(cam.activeSelf);
            Host.Run(1.1f);
            Assert.True(cam.activeSelf);
            h.Panel.Hide();
            Assert.False(h.Panel.anim.GetBool("isVisible"));
            Host.Run(5.5f); // Hide cancels the pending toggle
            Assert.False(cam.activeSelf);
        }
    }
}
