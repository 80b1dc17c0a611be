/*
 * Tests the bath-room behaviours by building a small house in each test and then driving it with
 * simulated pointer input at world positions. Each test builds its objects inside the Start
 * callback and stores the ones it checks in fields or locals. It then uses Press, MoveTo and
 * Release, or Drag and Click, and asserts on parents, enabled flags, sprite names, colours,
 * animator state and the played or stopped sounds. Rooms adds two scene helpers on top of World.
 * BathTests covers the jacuzzi table and slot, the bubble switch, the oil bottle, a tub that
 * empties a bather's hands, and a shower cabin.
 */
using UnityEngine;
using Xunit;
using Zalmera.Example;
using static Zalmera.Example.House;

namespace Zalmera.Tests
{

    public abstract class Rooms : World
    {
        /// <summary>
        /// Adds a child object at the parent's origin with a 1×1 placeholder sprite drawn at
        /// ItemOrder. The sprite's name is the same as the object's name.
        /// </summary>
        protected static SpriteRenderer Spr(string name, Transform parent) => Sprite(Obj(name, parent, default), name, Vector2.one, ItemOrder);

        /// <summary>
        /// Builds a root object at the given point with a box collider. Its pick controller has
        /// disableMove set.
        /// </summary>
        protected static GameObject Button(string name, Vector2 at)
        {
            var go = Obj(name, null, at);
            go.AddComponent<BoxCollider2D>();
            Pick(go).disableMove = true;
            return go;
        }
    }

    public class BathTests : Rooms
    {
        /// <summary>
        /// SlotAt lies inside the slot zone, and TableAt is where the table sits when the scene
        /// starts. SwitchAt is the switch button's position.
        /// </summary>
        static readonly Vector2 TableAt = new Vector2(-5, FloorY + 0.3f), SlotAt = new Vector2(-3, 2), SwitchAt = new Vector2(1, 3);
        Container slot, flowers, tray, stall;
        PickController cup;
        SpriteRenderer onSprite, left, low, high, onSr, offSr, oilSr;
        GameObject horizontal;
        EdgeCollider2D edge;
        ParticleSystem bubbles;
        Animator anim;

        /// <summary>
        /// Fills the test's fields from inside the setup callback, so tests can check the pieces
        /// after Jacuzzi returns.
        /// </summary>
        House Jacuzzi() => Start(h =>
        {
            var t = Obj("Table", null, TableAt);
            t.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 0.6f);
            t.AddComponent<Rigidbody2D>();
            var jt = t.AddComponent<JacuzziTable>();
            // Four table sprites, of which only s[1] starts enabled. s[0] is the on-jacuzzi look,
            // s[1] the horizontal look, and s[2] and s[3] the left and right transparent halves.
            var s = new SpriteRenderer[4];
            for (int i = 0; i < 4; i++)
            {
                s[i] = Spr("table", t.transform);
                s[i].enabled = i == 1;
                // Only the first two sprites get a box collider, and it starts disabled.
                if (i < 2)
                    s[i].gameObject.AddComponent<BoxCollider2D>().enabled = false;
            }
            jt.onJacuzziSprite = (onSprite = s[0]).gameObject;
            jt.horizontalSprite = horizontal = s[1].gameObject;
            jt.leftTransparentSr = left = s[2];
            jt.rightTransparentSr = s[3];
            jt.onSound = Clip(h, "table up");
            jt.offSound = Clip(h, "table down");
            edge = Obj("Top", t.transform, new Vector3(0, 0.3f, 0)).AddComponent<EdgeCollider2D>();
            // A Box-tagged zone on top of the table, so the Box-tagged cup can be placed in it.
            tray = Zone("Tray", t.transform, new Vector3(0, 0.5f, 0), new Vector2(0.8f, 0.4f), TagName.Box);
            Pick(t, TagName.OnJacuzziTable);
            cup = Item("Cup", new Vector3(-1, FloorY + 0.2f, 0), new Vector2(0.3f, 0.4f), TagName.Box);

            slot = Zone("TableSlot", null, SlotAt, new Vector2(1.2f, 0.6f), TagName.OnJacuzziTable);
            // The first test expects the table's sprite to take on this order (31) and layer
            // ("Bath") once the table sits in the slot.
            var order = slot.gameObject.AddComponent<OverriderSortOrder>();
            order.sortingOrder = 31;
            order.sortingLayerName = "Bath";
            // The flowers zone has the same x, y position and size as the slot, with only z
            // differing. This puts the slot, its table and the flowers at one spot on screen.
            flowers = Zone("Flowers", null, new Vector3(-3, 2, 1), new Vector2(1.2f, 0.6f), TagName.FlowerArea);
            slot.gameObject.AddComponent<JacuzziTableSlot>().flowerContainerUnderThis = flowers;

            var sw = Button("Switch", SwitchAt).AddComponent<JacuzziToggle>();
            sw.onSr = onSr = Spr("on", sw.transform);
            sw.offSr = offSr = Spr("off", sw.transform);
            sw.onOnS = new UnityEngine.Sprite("on lit", Vector2.one);
            sw.onOffS = new UnityEngine.Sprite("off dark", Vector2.one);
            sw.offBubbleS = low = Spr("low", null);
            sw.onBubbleS = high = Spr("high", null);
            high.enabled = false;
            sw.sound = Clip(h, "bubbles");

            var jo = Item("Oil", new Vector3(0, FloorY + 0.3f, 0), new Vector2(0.3f, 0.6f)).gameObject.AddComponent<JacuzziOil>();
            oilSr = jo.GetComponent<SpriteRenderer>();
            jo.openedBottle = new UnityEngine.Sprite("oil open", Vector2.one);
            // The bottle's ray-cast filter is a mask containing only ZoneLayer.
            jo.rayCastFilter = 1 << ZoneLayer;
            jo.bubbles = bubbles = Obj("Bubbles", jo.transform, default).AddComponent<ParticleSystem>();
            jo.oilDrop = Obj("Drop", jo.transform, default).AddComponent<ParticleSystem>();
            jo.sound = Clip(h, "oil");
            jo.tintColor = Color.magenta;
            jo.lowBubble = low;
            jo.highBubble = high;
        });

        // jacuzzi
        [Fact]
        public void TableSnapsIntoSlotAndMovingItDropsItsLoad()
        {
            var chair = (Vector2)Jacuzzi().Chair.transform.position;
            Press(TableAt);
            MoveTo(TableAt, chair);
            // The table is still over the chair here, and the horizontal look stays on.
            Assert.True(horizontal.activeSelf); // an empty chair is no table slot
            MoveTo(chair, SlotAt);
            Release();
            // The table sprite's parent is the table, so its grandparent being the slot shows the
            // table was parented into the slot.
            Assert.Equal(slot.transform, onSprite.transform.parent.parent);
            Assert.Equal((true, false, 31, "Bath"), (onSprite.enabled, horizontal.activeSelf, onSprite.sortingOrder, onSprite.sortingLayerName));
            Assert.True(Played("table up") && Played("table down"));
            Drag(new Vector2(-1, FloorY + 0.2f), SlotAt + Vector2.up / 2);
            Assert.Equal(tray.transform, cup.transform.parent);
            // This point is inside the table, which is now in the slot: the slot is 1.2 wide
            // around x = -3, so it spans -3.6 to -2.4. Pressing here picks the table up again.
            var at = new Vector2(-3.4f, 1.9f);
            Press(at);
            // Picking the table up drops its load: the cup leaves the tray and falls freely, and
            // the top edge is turned off.
            Assert.Null(cup.transform.parent);
            Assert.False(cup.GetComponent<Rigidbody2D>().isKinematic || edge.enabled);
            Assert.True(flowers.enabled && flowers.GetComponent<BoxCollider2D>().enabled && left.enabled);
            MoveTo(at, SlotAt);
            Release();
            // With the table back in the slot, the flowers zone, its collider and the left half
            // are off again. The top edge comes back only after a delay.
            Assert.False(flowers.enabled || flowers.GetComponent<BoxCollider2D>().enabled || left.enabled || edge.enabled);
            Host.Run(0.3f);
            Assert.True(edge.enabled);
        }

        [Fact]
        public void SwitchTogglesBubblesAndSoundAndOilOverFlowersTintsThem()
        {
            Jacuzzi();
            Click(SwitchAt);
            // Clicking the switch turns the high bubbles on and the low ones off, and it swaps
            // both switch sprites to their lit versions.
            Assert.Equal((true, false, "on lit", "off dark"), (high.enabled, low.enabled, onSr.sprite.name, offSr.sprite.name));
            Assert.True(Played("bubbles"));
            var from = new Vector2(0, FloorY + 0.3f);
            Press(from);
            // Carrying the oil over the slot, with the flowers zone under it, opens the bottle and
            // tints both bubble renderers magenta. The bubbles particle system plays and is moved
            // under the flowers.
            MoveTo(from, SlotAt);
            Assert.Equal(("oil open", Color.magenta, Color.magenta), (oilSr.sprite.name, low.color, high.color));
            Assert.Equal((true, flowers.transform), (bubbles.isPlaying, bubbles.transform.parent));
            Release();
            // Releasing the bottle closes it again. The bubbles come back under the bottle, at its
            // origin, only after the run below.
            Assert.Equal("oil", oilSr.sprite.name);
            Assert.True(Played("oil"));
            Host.Run(3.3f);
            Assert.Equal((oilSr.transform, Vector3.zero), (bubbles.transform.parent, bubbles.transform.localPosition));
            Click(SwitchAt);
            // A second click restores the first sprites and the low bubbles, and it stops the
            // bubbles sound.
            Assert.Equal((false, true, "on", "off"), (high.enabled, low.enabled, onSr.sprite.name, offSr.sprite.name));
            Assert.Contains("sound stop bubbles", Reports);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BatherHandsAndFeetEmptiedAndHiddenUntilLeaving(bool bothHands)
        {
            // With bothHands true the tub gets OnRecieveDisableHands; otherwise it gets
            // DisableInJacuzzi.
            var h = Start(x =>
            {
                var tub = Zone("Tub", null, new Vector3(0, 1, 0), new Vector2(2, 1.6f), TagName.SittingArea).gameObject;
                if (bothHands)
                    tub.AddComponent<OnRecieveDisableHands>();
                else
                    tub.AddComponent<DisableInJacuzzi>();
            });
            var m = h.Mom;
            bool On(CharController.CharContainer c) => c.container.gameObject.activeSelf;
            FromMenu(h, new Vector2(MenuX, 2.8f), new Vector2(-2, FloorY + 1.8f));
            Drag(h.Hat.transform.position, m.LeftHand.container.transform.position);
            Drag(h.Food.transform.position, m.RightHand.container.transform.position);
            // Moves Mom, now holding the hat in her left hand and the food in her right, onto the
            // tub centred at (0, 1).
            Drag(m.transform.position, Vector2.up);
            // The hat always drops. The food drops only with OnRecieveDisableHands.
            Assert.Equal((true, bothHands), (h.Hat.transform.parent == null, h.Food.transform.parent == null));
            // The left hand is always hidden. OnRecieveDisableHands also hides the right hand but
            // keeps the feet, while DisableInJacuzzi does the opposite.
            Assert.Equal((false, !bothHands, bothHands), (On(m.LeftHand), On(m.RightHand), On(m.Feet)));
            // Pressing Mom to pick her up again brings back both hands and the feet.
            Press(Vector2.up);
            Assert.True(On(m.LeftHand) && On(m.RightHand) && On(m.Feet));
            Release();
        }

        // toggles, shower
        [Fact]
        public void ClickFlipsCabinAndClosedCabinLocksCharacterInside()
        {
            var h = Start(x =>
            {
                var c = Obj("Cabin", null, new Vector3(-1, -0.9f, 0));
                c.AddComponent<BoxCollider2D>().size = new Vector2(2.4f, 4.2f);
                anim = c.AddComponent<Animator>();
                var t = c.AddComponent<ToggleAnimation>();
                t.closed = false;
                t.AnimatinName1 = "open";
                t.AnimatinName2 = "close";
                t.loopTheSound = true;
                t.sound1 = Clip(x, "shower open");
                t.sound2 = Clip(x, "shower close");
                stall = Zone("Stall", c.transform, new Vector3(0, -0.9f, 0), new Vector2(1.6f, 2.4f), TagName.StandingArea);
                c.AddComponent<ShowerContainerEnable>().boxCollider2D = stall.GetComponent<BoxCollider2D>();
                Pick(c).disableMove = true;
            });
            // boy is inside the stall zone, away is outside the cabin, and door is a point on the
            // cabin that is not in the stall.
            Vector2 boy = new Vector2(-1, -1.8f), away = new Vector2(-4, -1), door = new Vector2(-1.9f, 0.8f);
            FromMenu(h, new Vector2(MenuX, -0.4f), boy);
            Assert.Equal(stall.transform, h.Boy.transform.parent);
            // The cabin starts open, so the first click plays "close" with its sound and turns off
            // all of the boy's box colliders.
            Click(door);
            Assert.Equal("close", anim.CurrentState);
            Assert.True(Played("shower close"));
            var boxes = h.Boy.GetComponentsInChildren<BoxCollider2D>();
            Assert.All(boxes, b => Assert.False(b.enabled));
            Drag(boy, away);
            // While the cabin is closed, dragging the boy does not free him: he stays in the
            // stall, and the cabin opens instead. This stops the close sound, plays the open sound
            // and turns his colliders back on.
            Assert.Equal((stall.transform, "open"), (h.Boy.transform.parent, anim.CurrentState));
            Assert.Contains("sound stop shower close", Reports);
            Assert.True(Played("shower open"));
            Assert.All(boxes, b => Assert.True(b.enabled));
            // With the cabin now open, the same drag takes him out of the stall.
            Drag(boy, away);
            Assert.Null(h.Boy.transform.parent);
            Click(door);
            // Closing again stops the open sound.
            Assert.Equal("close", anim.CurrentState);
            Assert.Contains("sound stop shower open", Reports);
        }
    }
}
