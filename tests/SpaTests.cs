/*
 * Tests the spa props on the mother figure: face masks, washing at the sink, tissue wiping, soap
 * foam, bubbles and the sauna spoon. Spa builds the face zone, the sink and the green mask jar
 * during setup. Bring, Spot, Away and Sweat come from the statically imported helpers and place or
 * inspect the figure. Most steps go through Hover, which carries an item to the face, waits,
 * brings it back and only then releases it. So every effect under test must happen while the item
 * is held, not when it is dropped.
 */
using UnityEngine;
using Xunit;
using Zalmera.Example;
using static Zalmera.Example.House;
using static Zalmera.Tests.GymTests;

namespace Zalmera.Tests
{

    public class SpaTests : World
    {
        /// <summary>
        /// Ground position where the tissue, soap and spoon start.
        /// </summary>
        static readonly Vector2 Floor = new Vector2(0.8f, -2.8f);
        Fauchet sink;
        Container face;
        FaceMask jar;

        /// <summary>
        /// Matches by prefix on "sound play " plus the name, counting each time that clip was
        /// played.
        /// </summary>
        int Count(string sound) => Reports.FindAll(r => r.StartsWith("sound play " + sound)).Count;

        void Spa(House h)
        {
            // The face zone sits under the figure's second child, slightly in front at z -0.1. Its
            // OverriderSortOrder of 14 is the sortingOrder the worn mask is checked against.
            face = Zone("Face", h.Mom.transform.GetChild(1), new Vector3(0, -0.2f, -0.1f), Vector2.one, TagName.CharMask);
            face.gameObject.AddComponent<OverriderSortOrder>().sortingOrder = 14;
            var go = Obj("Sink", null, Spot);
            sink = go.AddComponent<Fauchet>();
            sink.charContainer = Zone("Stand", go.transform, Vector3.zero, Vector2.one, TagName.StandingArea);
            (sink.hotFaucet, sink.coldFaucet) = (Tap(go, -1.2f), Tap(go, 1.2f));
            (sink.waterEffect, sink.sound) = (Obj("Water", go.transform, Vector3.zero).AddComponent<ParticleSystem>(), Clip(h, "water"));
            jar = Jar(h, "green mask", 0);
        }

        /// <summary>
        /// Each tap is a clickable, non-movable collider. The returned handle sprite becomes
        /// hotFaucet or coldFaucet, and tests click its position to toggle the water.
        /// </summary>
        static SpriteRenderer Tap(GameObject sink, float x)
        {
            var tap = Obj("Tap", sink.transform, new Vector3(x, 1.2f, 0));
            tap.AddComponent<BoxCollider2D>();
            Pick(tap).disableMove = true;
            return Sprite(Obj("Handle", tap.transform, Vector3.zero), "tap", Vector2.one, 6);
        }

        /// <summary>
        /// The prefab is parked at y 20, away from the scene, and its SpriteRenderer becomes the
        /// jar's mask. The jar is a CharMask-tagged item so it can reach the face zone.
        /// </summary>
        static FaceMask Jar(House h, string mask, float x)
        {
            var prefab = Obj(mask, null, Vector3.up * 20);
            Sprite(prefab, mask, Vector2.one, 0);
            Pick(prefab);
            var j = Item("Jar", new Vector3(x, -2.8f, 0), new Vector2(0.4f, 0.4f), TagName.CharMask).gameObject.AddComponent<FaceMask>();
            (j.mask, j.maskSound) = (prefab.GetComponent<SpriteRenderer>(), Clip(h, "mask"));
            return j;
        }

        /// <summary>
        /// The default of 0.6 s is long enough to apply an item; tests pass 0.4 s to show that a
        /// shorter hover does nothing.
        /// </summary>
        void Hover(Component item, float seconds = 0.6f)
        {
            var at = At(item);
            Press(at);
            MoveTo(at, At(face));
            Host.Run(seconds);
            MoveTo(At(face), at);
            Release();
        }

        // face mask and wash
        [Fact]
        public void MaskHeldOverFaceIsPutOnOrSwapped()
        {
            FaceMask blue = null;
            var h = Start(h => { Spa(h); blue = Jar(h, "blue mask", 0.8f); });
            Bring(h, Spot);
            // A 0.4 s hover leaves the face empty, and 0.6 s puts the green mask on at order 14.
            // Hovering the blue jar then changes the same renderer's sprite instead of adding a
            // second mask, and the mask sound has played twice in all.
            Hover(jar, 0.4f);
            Assert.Equal(0, face.transform.childCount);
            Hover(jar);
            var worn = face.GetComponentInChildren<SpriteRenderer>();
            Assert.Equal("green mask", worn.sprite.name);
            Assert.Equal(14, worn.sortingOrder);
            Hover(blue);
            Assert.Equal("blue mask", worn.sprite.name);
            Assert.Equal(2, Count("mask"));
            Assert.DoesNotContain(Reports, r => r.StartsWith("error"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RunningWaterWashesMaskOff(bool waterFirst)
        {
            // Runs with the hot tap opened before or after the mask goes on. Either way the mask
            // is fading at 1.5 s and gone by 3.5 s, and a second click on the tap stops the water
            // effect.
            var h = Start(Spa);
            Bring(h, Spot);
            if (waterFirst)
            {
                Click(At(sink.hotFaucet));
                Host.Run(1);
            }
            Hover(jar);
            if (!waterFirst)
                Click(At(sink.hotFaucet));
            var mask = face.GetComponentInChildren<SpriteRenderer>();
            Assert.True(sink.waterEffect.isPlaying && Played("water"));
            Host.Run(1.5f);
            Assert.True(mask.color.a < 1 && face.transform.childCount == 1);
            Host.Run(2);
            Assert.Equal(0, face.transform.childCount);
            Click(At(sink.hotFaucet));
            Assert.False(sink.waterEffect.isPlaying);
        }

        [Fact]
        public void TissueWipesMaskAfterDelayThenToTrash()
        {
            MakeUpRemover tissue = null;
            var h = Start(h =>
            {
                Spa(h);
                var go = Item("Tissue", Floor, new Vector2(0.4f, 0.3f), TagName.Trash).gameObject;
                go.AddComponent<PolygonCollider2D>();
                tissue = go.AddComponent<MakeUpRemover>();
                (tissue.layerMask, tissue.removeDelay, tissue.usedSprite) = (1 << ZoneLayer, 0.5f, new UnityEngine.Sprite("used", Vector2.one));
                (tissue.removeSound, tissue.throwInTrashCanSound) = (Clip(h, "wipe"), Clip(h, "trash"));
                // The trash zone sits at Away, so the final drag drops the Trash-tagged tissue
                // into it.
                Zone("Trash", null, Away, Vector2.one, TagName.Trash);
            });
            Bring(h, Spot);
            Hover(jar);
            Hover(tissue, 0.4f);
            Assert.Equal(1, face.transform.childCount);
            Hover(tissue);
            Assert.True(face.transform.childCount == 0 && Played("wipe"));
            Assert.Equal("used", tissue.GetComponent<SpriteRenderer>().sprite.name);
            Drag(At(tissue), Away);
            Assert.True(Played("trash"));
        }

        // soap and bubbles
        [Fact]
        public void SoapOverFigureFoamsWithRepeatingSound()
        {
            Soap soap = null;
            var h = Start(h =>
            {
                soap = Item("Soap", Floor, new Vector2(0.4f, 0.3f)).gameObject.AddComponent<Soap>();
                (soap.rayCastFilter, soap.soundToPlay) = (1 << PickLayer, Clip(h, "scrub"));
                soap.soapEffect = Obj("Foam", soap.transform, Vector3.zero).AddComponent<ParticleSystem>();
                soap.soapEffect.gameObject.AddComponent<ParticleSystemRenderer>();
            });
            Bring(h, Away);
            Vector2 at = At(soap), body = At(h.Mom);
            Press(at);
            MoveTo(at, body);
            // After 1.1 s over the body, the foam plays on the S_DRAG layer at the item order and
            // the scrub sound has played twice. Moving away stops the foam and adds no more scrub
            // sounds.
            Host.Run(1.1f);
            var foam = soap.soapEffect.GetComponent<ParticleSystemRenderer>();
            Assert.True(soap.soapEffect.isPlaying && foam.sortingLayerName == "S_DRAG" && foam.sortingOrder == ItemOrder);
            Assert.Equal(2, Count("scrub"));
            MoveTo(body, at);
            Host.Run(1);
            Assert.False(soap.soapEffect.isPlaying || Count("scrub") > 2);
        }

        [Fact]
        public void BubblesFollowFigureSortingUntilTimer()
        {
            BubblesSortUpdate bubbles = null;
            var h = Start(h =>
            {
                // The bubbles are parented under the first child of the hair container, so they
                // travel with the figure.
                var go = Obj("Bubbles", h.Mom.Hair.container.transform.GetChild(0), Vector3.zero);
                var ps = go.AddComponent<ParticleSystem>();
                (ps.playOnAwake, ps.startLifetime) = (true, 1);
                go.AddComponent<ParticleSystemRenderer>();
                bubbles = go.AddComponent<BubblesSortUpdate>();
                (bubbles.selfDestroyTimer, bubbles.sound) = (2, Clip(h, "bubbles"));
            });
            Bring(h, Away);
            bubbles.StartEmiting();
            var psr = bubbles.GetComponent<ParticleSystemRenderer>();
            Press(At(h.Mom));
            MoveTo(At(h.Mom), Spot);
            // While the figure is dragged, the bubbles use the S_DRAG layer two orders above
            // CharacterOrder. On release they return to the Default layer.
            Assert.True(psr.sortingLayerName == "S_DRAG" && psr.sortingOrder == CharacterOrder + 2);
            Release();
            Assert.Equal("Default", psr.sortingLayerName);
            // With selfDestroyTimer at 2, emission has stopped at 2 s but the object remains. One
            // second later it has been destroyed, and Unity's bool check on the object then reads
            // false.
            Host.Run(2);
            Assert.True(bubbles && !bubbles.GetComponent<ParticleSystem>().isPlaying);
            Host.Run(1);
            Assert.False(bubbles);
        }

        // sauna
        [Fact]
        public void SaunaSweatsAndSpoonPouredOnStonesCools()
        {
            SaunaSpoon spoon = null;
            // World positions of the two zones the spoon is tagged to enter.
            Vector2 bucket = new Vector2(-1, 1), stones = new Vector2(-5, 1);
            var h = Start(h =>
            {
                // The SaunaContainer on the bench is what the sweat check reacts to: "True True"
                // while the figure sits there, "False False" once it is dragged to Away.
                Zone("Bench", null, Spot, Vector2.one, TagName.SittingArea).gameObject.AddComponent<SaunaContainer>();
                Zone("Bucket", null, bucket, Vector2.one, TagName.SaunaBucket);
                Zone("Stones", null, stones, Vector2.one, TagName.SaunaStones);
                spoon = Item("Spoon", Floor, new Vector2(0.6f, 0.2f), TagName.SaunaBucket, TagName.SaunaStones).gameObject.AddComponent<SaunaSpoon>();
                spoon.fullSpoon = Sprite(Obj("Water", spoon.transform, Vector3.zero), "water", Vector2.one, ItemOrder);
                spoon.fullSpoon.color = Color.clear;
                spoon.saunaSmoke = Obj("Smoke", null, stones).AddComponent<ParticleSystem>();
                spoon.burstSaunaSmoke = Obj("Burst", null, stones).AddComponent<ParticleSystem>();
                spoon.Thermometer = Obj("Thermometer", null, Vector3.zero).transform;
                (spoon.soundFill, spoon.soundSpill) = (Clip(h, "fill"), Clip(h, "hiss"));
            });
            Bring(h, Spot);
            Assert.Equal("True True", Sweat(h));
            Assert.True(spoon.saunaSmoke.isPlaying);
            var at = At(spoon);
            Press(at);
            // Holding the spoon in the bucket for 1.5 s fills it: the water sprite goes from clear
            // to opaque and the fill sound plays exactly once.
            MoveTo(at, bucket);
            Host.Run(1.5f);
            MoveTo(bucket, at);
            Host.Run(1);
            Assert.True(spoon.fullSpoon.color.a == 1 && Count("fill") == 1);
            // Within 0.4 s over the stones, the burst smoke and hiss start and the thermometer
            // turns to between 90.1 and 91.1 degrees. One second later the spoon's water is clear
            // again.
            MoveTo(at, stones);
            Host.Run(0.4f);
            Assert.True(spoon.burstSaunaSmoke.isPlaying && Played("hiss"));
            Assert.InRange(spoon.Thermometer.eulerAngles.z, 90.1f, 91.1f);
            Host.Run(1);
            Assert.Equal(0, spoon.fullSpoon.color.a);
            Release();
            Drag(Spot, Away);
            Assert.Equal("False False", Sweat(h));
        }
    }
}
