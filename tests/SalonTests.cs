/*
 * Tests for salon props built on the Rooms base: the nail polish holder, the foot massage seat,
 * click-toggled lights and radio, and the fish tank. Each test passes Start a builder that stores
 * the created parts in fields. It then seats characters taken from the menu with FromMenu, moves
 * items with pointer gestures, and checks animator state, particle playback, renderer flags, chair
 * position and the sound lines in Reports.
 */
using UnityEngine;
using Xunit;
using Zalmera.Example;
using static Zalmera.Example.House;

namespace Zalmera.Tests
{

    public class SalonTests : Rooms
    {
        /// <summary>
        /// The holder position, and a seat point on the chair 0.8 above the floor.
        /// </summary>
        static readonly Vector2 HolderAt = new Vector2(1.5f, 0.5f), ChairAt = new Vector2(2.8f, FloorY + 0.8f);
        Container holder, seat;
        PickController bottle;
        ParticleSystem sparkle, notes;
        Transform chair;
        SpriteRenderer green, red, candle, glow;

        // nail polish
        [Fact]
        public void BottleSnapsIntoEmptyHolderAndPaintsSeatedClientUntilLeaving()
        {
            var h = Start(x =>
            {
                holder = Zone("Holder", null, HolderAt, new Vector2(0.5f, 0.6f), TagName.NailpolishContainer);
                bottle = Item("Polish", HolderAt, new Vector2(0.3f, 0.5f), TagName.NailpolishContainer);
                bottle.transform.SetParent(holder.transform);
                bottle.GetComponent<Rigidbody2D>().isKinematic = true;
                bottle.gameObject.AddComponent<Animator>();
                bottle.gameObject.AddComponent<NailPolish>().layerMask = 1 << ZoneLayer;
                var np = holder.gameObject.AddComponent<NailpolishContainer>();
                np.rightChairContainer = x.Chair;
                np.sparkle = sparkle = Obj("Sparkle", null, ChairAt).AddComponent<ParticleSystem>();
                np.sound = Clip(x, "polish");
            });
            var anim = bottle.GetComponent<Animator>();
            // held 0.22 below its centre, released with the pointer just under the holder
            Vector2 floor = new Vector2(0, FloorY + 0.25f), grip = floor - new Vector2(0, 0.22f), near = HolderAt + new Vector2(0.15f, -0.35f);
            // Taking the bottle out first leaves the holder empty so it can accept the bottle
            // again.
            Drag(HolderAt, floor);
            // A client taken from the menu is seated on the chair; with no bottle in the holder
            // there is no paint state and no sparkle yet.
            FromMenu(h, new Vector2(MenuX, 2.8f), ChairAt);
            Assert.Equal(("Default", false), (anim.CurrentState, sparkle.isPlaying));
            Press(grip);
            // Moving the held bottle near the holder snaps it to the holder centre even before
            // release.
            MoveTo(grip, near);
            Assert.Equal((Vector3)HolderAt, bottle.transform.position);
            Release();
            Assert.Equal(holder.transform, bottle.transform.parent);
            Assert.Equal(("Paint", true), (anim.CurrentState, sparkle.isPlaying));
            Assert.True(Played("polish"));
            // Dragging the client off the chair stops the paint animation, the sparkles and the
            // polish sound.
            Drag(ChairAt, Vector2.zero);
            Assert.Equal(("Default", false), (anim.CurrentState, sparkle.isPlaying));
            Assert.Contains("sound stop polish", Reports);
        }

        // foot massage
        [Theory]
        [InlineData(-0.4f, -0.3f)]
        [InlineData(-3.2f, 0.05f)]
        [InlineData(2.8f, 0.2f)]
        public void SeatedFigureGetsMassageAndChairHeightByType(float slotY, float height)
        {
            var h = Start(x =>
            {
                var m = Obj("Massage", null, new Vector3(-2, FloorY + 0.8f, 0));
                chair = Obj("Chair", m.transform, new Vector3(0, 0.2f, 0)).transform;
                seat = Zone("Seat", chair, default, new Vector2(1.4f, 1.6f), TagName.SittingArea);
                var fm = seat.gameObject.AddComponent<FootMassage>();
                fm.greenButtonOn = green = Spr("green", m.transform);
                fm.redButtonOn = red = Spr("red", m.transform);
                // Red starts disabled and green enabled; seating is expected to swap them.
                red.enabled = false;
                fm.sound = Clip(x, "massage");
                fm.switchSound = Clip(x, "switch");
                fm.chair = chair;
                Character("TEEN", CharController.CharacterType.TEENGIRL, default);
            });
            FromMenu(h, new Vector2(MenuX, slotY), seat.transform.position);
            Host.Run(0.2f);
            var feet = seat.GetComponentInChildren<CharController>().Feet.container.gameObject;
            // While the figure is seated, its feet container is hidden and the massage and switch
            // sounds play.
            Assert.Equal((false, true, false), (feet.activeSelf, red.enabled, green.enabled));
            Assert.True(Played("massage") && Played("switch"));
            Assert.Equal(height, chair.localPosition.y, 4);
            Drag(seat.transform.position, Vector2.zero);
            Host.Run(0.2f);
            Assert.Equal((true, false, true), (feet.activeSelf, red.enabled, green.enabled));
            Assert.Contains("sound stop massage", Reports);
            // When the figure leaves, the chair returns to its built local position of 0.2.
            Assert.Equal(new Vector3(0, 0.2f, 0), chair.localPosition);
        }

        // lights, radio
        [Fact]
        public void EachClickTogglesLightFlameAndMusic()
        {
            // The first point targets the house lamp, whose renderer is checked as light; the
            // other three are the candle, desk lamp and radio buttons built below.
            var props = new[] { new Vector2(5, 2.5f), new Vector2(-1, 3), new Vector2(0.5f, 3), new Vector2(2, 3) };
            var h = Start(x =>
            {
                var c = Button("Candle", props[1]);
                candle = Sprite(c, "candle off", Vector2.one, ItemOrder);
                var cd = c.AddComponent<Candle>();
                cd.candleOn = new UnityEngine.Sprite("candle on", Vector2.one);
                cd.onSound = Clip(x, "flame on");
                cd.offSound = Clip(x, "flame off");
                var d = Button("DeskLamp", props[2]);
                Spr("desk lamp", d.transform);
                // The desk lamp's MainSprite is the glow renderer, which starts disabled and is
                // expected on after one click.
                d.GetComponent<PickController>().MainSprite = glow = Spr("glow", d.transform);
                glow.enabled = false;
                d.AddComponent<DeskLamp>();
                var r = Button("Radio", props[3]);
                notes = Obj("Notes", r.transform, default).AddComponent<ParticleSystem>();
                r.AddComponent<BathRadio>().sound = Clip(x, "radio");
            });
            var light = h.Lamp.GetComponentInChildren<SpriteRenderer>();
            // One click on each point turns all four on, and a second round turns them all off
            // again.
            foreach (var p in props)
                Click(p);
            Assert.Equal((true, true, true, true, "candle on"), (light.enabled, glow.enabled, notes.isPlaying, notes.gameObject.activeSelf, candle.sprite.name));
            Assert.True(Played("light on") && Played("flame on") && Played("radio"));
            foreach (var p in props)
                Click(p);
            Assert.Equal((false, false, false, false, "candle off"), (light.enabled, glow.enabled, notes.isPlaying, notes.gameObject.activeSelf, candle.sprite.name));
            Assert.True(Played("light off") && Played("flame off"));
            Assert.Contains("sound stop radio", Reports);
            // A third click on the radio restarts its notes and reactivates their object.
            Click(props[3]);
            Assert.True(notes.isPlaying && notes.gameObject.activeSelf);
        }

        // fish tank
        [Fact]
        public void FishPatrolBetweenLimitsFlippingAtEachEnd()
        {
            SpriteRenderer fish = null;
            Start(h =>
            {
                var tank = Obj("Tank", null, new Vector3(0, 2, 0)).AddComponent<Fishtank>();
                tank.leftLimit = Obj("Left", tank.transform, new Vector3(-2, 0.5f, 0)).transform;
                tank.rightLimit = Obj("Right", tank.transform, new Vector3(2, -0.5f, 0)).transform;
                tank.fishes = new[] { (fish = Spr("fish", tank.transform)).transform };
            }, 0);
            var ends = "";
            // Frames run until 10.5 s of game time. The fish must stay within x -2..2 and y
            // 1.5..2.5, which is the tank at y 2 with limits 0.5 above and below.
            while (Time.time < 10.5f)
            {
                Host.Frame();
                Vector3 p = fish.transform.position;
                Assert.InRange(p.x, -2, 2);
                Assert.InRange(p.y, 1.5f, 2.5f);
                // A change in flipX counts as reaching an end. True must happen exactly at the
                // right limit x 2 and false at the left limit -2, and each end is recorded.
                if (fish.flipX != ends.EndsWith("R"))
                {
                    Assert.Equal(fish.flipX ? 2 : -2, p.x);
                    ends += fish.flipX ? "R" : "L";
                }
            }
            // The first ends recorded must be right then left.
            Assert.StartsWith("RL", ends);
        }
    }
}
