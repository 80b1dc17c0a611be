/*
 * Checks hats, hair dye, and the dryer, hair spray and perfume against a character's head. The
 * setup helpers Dye and Sprayer build these props from plain objects. Dye adds a particle effect
 * for the dye to copy, with a child system and a one-second duration. Sprayer adds a particle
 * child and the component for the chosen kind. Tests drag the props over the head through the
 * pointer helpers and read the hair colour, the hat-hair sprite, reports and sounds. Sounds polls
 * every AudioSource frame by frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Zalmera.Example;
using static Zalmera.Tests.HeadProps;

namespace Zalmera.Tests
{
    public class HairTests : World
    {
        House h;

        /// <summary>
        /// The renderer that stands in for the hair while a hat is on.
        /// </summary>
        static SpriteRenderer HatHair(CharController c) => c.GetComponentInChildren<HeadChilds>().hairWhileHatIsOn.GetComponent<SpriteRenderer>();
        /// <summary>
        /// A point 0.1 below the hair container, where the dye and the tests aim.
        /// </summary>
        static Vector2 HairSpot(CharController c) => (Vector2)c.Hair.container.transform.position - new Vector2(0, 0.1f);

        static HairDyer Dye(House x, Color color)
        {
            var fx = House.Obj("Dye Effect", null, new Vector3(0, 10, 0));
            // The one-second duration matches the test's expectation that the copied effect is
            // gone one second later.
            fx.AddComponent<ParticleSystem>().duration = 1;
            House.Obj("Sparks", fx.transform, Vector3.zero).AddComponent<ParticleSystem>();
            var d = House.Item("Dye", Floor, new Vector2(0.4f, 0.4f), TagName.CharHair).gameObject.AddComponent<HairDyer>();
            d.hairColor = color;
            d.prefabParticleEffect = fx;
            d.sound = Clip(x, "dye");
            return d;
        }

        static PickController Sprayer(House x, string kind)
        {
            var p = House.Item(kind, Floor, new Vector2(0.4f, 0.4f));
            var clip = Clip(x, kind);
            var fx = House.Obj("Spray", p.transform, Vector3.zero).AddComponent<ParticleSystem>();
            if (kind == "dryer")
                p.gameObject.AddComponent<Feon>().sound = clip;
            else if (kind == "spray")
            {
                var s = p.gameObject.AddComponent<OnHairActive>();
                (s.soundToPlay, s.sprayEffect, s.LoopTheSound) = (clip, fx, true);
                p.gameObject.AddComponent<Animator>();
            }
            else
                p.gameObject.AddComponent<Parfume>().sound = clip;
            return p;
        }

        // Runs frames for that long: whether the clip sounded in any of them.
        static bool Sounds(string clip, float seconds)
        {
            bool any = false;
            for (float t = Time.time + seconds; Time.time < t;)
            {
                Host.Frame();
                // Every frame checks all audio sources for a playing source with that clip name.
                // One hit makes the result true.
                any |= Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip.name == clip);
            }
            return any;
        }

        // hats and hair; the hat is rescaled for kids and teens
        [Theory]
        [InlineData(CharController.CharacterType.BOY, 0.8f)]
        [InlineData(CharController.CharacterType.TEENGIRL, 0.9f)]
        public void HatHidesTheHairShowsTheTintedHatHairAndIsRescaledByType(CharController.CharacterType type, float scale)
        {
            CharController c = null;
            h = Start(x =>
            {
                c = House.Character("X", type, new Vector3(2, 0, 0));
                Hair(c).color = Color.red;
            });
            Out(h, c, 0);
            Drag(h.Hat.transform.position, Hat(c));
            Assert.Same(c.Hat.container.transform, h.Hat.transform.parent);
            Assert.False(Hair(c).enabled);
            Assert.True(HatHair(c).enabled);
            Assert.Equal(Color.red, HatHair(c).color);
            Assert.Equal(new Vector3(scale, scale, 1), h.Hat.transform.localScale);
            Drag(Hat(c), Away);
            Assert.True(Hair(c).enabled);
            Assert.False(HatHair(c).enabled);
            Assert.Equal(Vector3.one, h.Hat.transform.localScale);
        }

        // a hat held in a hand leaves the hair as it is
        [Fact]
        public void HatInAHandLeavesTheHair()
        {
            h = Start();
            Out(h, h.Mom, 0);
            Drag(h.Hat.transform.position, h.Mom.LeftHand.container.transform.position);
            Assert.Same(h.Mom.LeftHand.container.transform, h.Hat.transform.parent);
            Assert.True(Hair(h.Mom).enabled);
            Assert.False(HatHair(h.Mom).enabled);
        }

        // hair dye
        [Fact]
        public void DyeTintsTheHairOnceWithAnEffectGoneAfterItsDuration()
        {
            h = Start(x => Dye(x, Color.red));
            Out(h, h.Mom, 0);
            Press(Floor);
            MoveTo(Floor, HairSpot(h.Mom));
            // The dye is held over the hair for ten frames without release, and exactly one dye
            // sound report is still expected.
            Host.Frames(10);
            Assert.Equal(Color.red, Hair(h.Mom).color);
            Assert.Single(Reports, r => r.StartsWith("sound play dye"));
            var fx = GameObject.Find("Dye Effect(Clone)");
            Assert.True(fx != null);
            Assert.Equal(Color.red, fx.GetComponent<ParticleSystem>().startColor);
            // The copied effect takes the dye colour and appears at the hair container's position.
            Assert.Equal((Vector2)h.Mom.Hair.container.transform.position, (Vector2)fx.transform.position);
            Host.Run(1);
            // The check is written as == null because Unity treats a destroyed object as equal to
            // null.
            Assert.True(fx == null);
        }

        // hair under a hat, or of the dye's colour already, is left alone
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DyeLeavesCoveredHairAndHairOfItsColourAlone(bool hatOn)
        {
            // With the hat on, a red dye cannot reach the hair. Without the hat, a white dye
            // matches the hair's colour. In both cases the hair stays white, with no sound and no
            // effect.
            h = Start(x => Dye(x, hatOn ? Color.red : Color.white));
            Out(h, h.Mom, 0);
            if (hatOn)
                Drag(h.Hat.transform.position, Hat(h.Mom));
            Drag(Floor, HairSpot(h.Mom));
            Assert.Equal(Color.white, Hair(h.Mom).color);
            Assert.False(Played("dye"));
            Assert.True(GameObject.Find("Dye Effect(Clone)") == null);
        }

        // dryer, sprays, perfume
        [Theory]
        [InlineData("dryer", 1)]
        [InlineData("spray", -1)]
        [InlineData("perfume", -1)]
        public void SprayerFacesTheNearestFigureAndSoundsOnlyWithinTwoUnits(string kind, float side)
        {
            PickController p = null;
            h = Start(x => p = Sprayer(x, kind));
            Out(h, h.Mom, 0);
            h.Panel.Hide(); // BOY hidden with the menu
            // side puts the dryer's test points to the right of the figure, and the spray's and
            // perfume's to the left. In every case the held item is flipped to a local x scale of
            // -1.
            Vector2 near = new Vector2(1.2f * side, -0.4f), far = new Vector2(3 * side, 0);

            Press(Floor);
            MoveTo(Floor, near);
            Assert.Equal(-1, p.transform.localScale.x);
            Host.Run(1);
            Assert.True(Sounds(kind, 1));
            MoveTo(near, far);
            Host.Run(0.5f);
            // At x = ±3 the item is silent, and after release at the near point it is silent too.
            Assert.False(Sounds(kind, 2));
            MoveTo(far, near);
            Release();
            Host.Run(0.5f);
            Assert.False(Sounds(kind, 2));
            Drag(p.transform.position, new Vector2(-6.5f, 0)); // over the hidden menu
            // A drop over the hidden menu must not produce an error report.
            Assert.DoesNotContain(Reports, r => r.StartsWith("error"));
        }

        // near a head the spray plays and clears the bubbles on the hair and the body; away it stops
        [Theory]
        [InlineData("spray", "open", "close")]
        [InlineData("perfume", null, null)]
        public void SprayClearsTheBubblesOnTheFigure(string kind, string open, string close)
        {
            PickController p = null;
            var bubbles = new BubblesSortUpdate[2];
            h = Start(x =>
            {
                p = Sprayer(x, kind);
                for (int i = 0; i < 2; i++)
                {
                    // One bubble system sits under the hair and one under the character's first
                    // child.
                    var b = House.Obj("Bubbles", i == 0 ? Hair(x.Mom).transform : x.Mom.transform.GetChild(0), Vector3.zero);
                    b.AddComponent<ParticleSystem>().playOnAwake = true;
                    b.AddComponent<ParticleSystemRenderer>();
                    bubbles[i] = b.AddComponent<BubblesSortUpdate>();
                    // The 60-second timer means the bubbles outlive the test unless the spray
                    // clears them.
                    bubbles[i].selfDestroyTimer = 60;
                }
            });
            Out(h, h.Mom, 0);
            foreach (var b in bubbles)
                b.StartEmiting();
            var fx = p.GetComponentInChildren<ParticleSystem>();
            var anim = p.GetComponent<Animator>();
            Vector2 near = new Vector2(-1.2f, -0.4f);

            Press(Floor);
            MoveTo(Floor, near);
            Assert.True(fx.isPlaying);
            Assert.All(bubbles, b => Assert.False(b.GetComponent<ParticleSystem>().isPlaying));
            // The perfume has no Animator, so anim is null and both the open and the close states
            // are expected to be null.
            Assert.Equal(open, anim?.CurrentState);
            Host.Run(2.1f);
            // About two seconds near the spray destroys both bubble objects. Unity's equality
            // makes a destroyed object compare equal to null.
            Assert.All(bubbles, b => Assert.True(b == null));
            MoveTo(near, Away);
            Assert.False(fx.isPlaying);
            Assert.Equal(close, anim?.CurrentState);
        }
    }
}
