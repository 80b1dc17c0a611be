/*
 * Tests for kitchen props: the blender and jug, the drinking glass, food, the water automat with
 * its cup, and the water bottle. Kitchen and Drinks are scene builders passed to Start; they store
 * the created parts in fields. Tests then drive those parts with pointer gestures (Press, MoveTo,
 * Release, Drag, Click) and simulated time through Host.Run. Results are read from sprite names,
 * renderer alpha, collider state and the Reports log, where a play appears as a line starting
 * "sound play <clip> " and a stop as "sound stop <clip>". Mouth first brings Mom to the scene
 * centre, so later steps have a mouth zone to reach.
 */
using UnityEngine;
using Xunit;
using Zalmera.Example;
using static Zalmera.Example.House;
using Pic = UnityEngine.Sprite;

namespace Zalmera.Tests
{
    public class KitchenTests : World
    {
        /// <summary>
        /// Fixed scene points: the blender base, the jug and lid slots above it, a free spot away
        /// from the blender, and the water automat.
        /// </summary>
        static readonly Vector2 Base = new Vector2(-5, -2.6f), JugAt = new Vector2(-5, -0.7f),
            LidAt = new Vector2(-5, 1), Away = new Vector2(-3, 2), Automat = new Vector2(-6, 1);
        House h;
        MixerToggle mixer;
        MixerCup jug;
        Container fruits;
        PickController lid, bottle;
        SpriteRenderer fruit, full;
        DrinkingCup glass;
        WaterCup cup;
        ParticleSystem water;

        /// <summary>
        /// Sprites made here are told apart only by name, so the tests compare names rather than
        /// instances.
        /// </summary>
        static Pic S(string name) => new Pic(name, Vector2.one);

        /// <summary>
        /// Four plain spill sprites followed by one named "&lt;colour&gt; dirt". The blender test
        /// expects that dirt sprite to end up on the mixer's dirt renderer.
        /// </summary>
        static Pic[] Spill(string c) => new[] { S(c), S(c), S(c), S(c), S(c + " dirt") };

        /// <summary>
        /// Assigns a public field by name through reflection, which lets the fruit loop fill fields
        /// named after each fruit.
        /// </summary>
        static void Set(object o, string field, object v) => o.GetType().GetField(field).SetValue(o, v);

        static Vector2 P(Component c) => c.transform.position;

        static string Look(Component c) => c.GetComponent<SpriteRenderer>().sprite.name;

        /// <summary>
        /// Fixed offset from the glass where the jug is held to pour.
        /// </summary>
        Vector2 PourAt => P(glass) + new Vector2(0.371f, -0.618f);

        /// <summary>
        /// The trailing space means a clip name is only counted when it is followed by a space, not
        /// when it is the start of a longer name.
        /// </summary>
        int Count(string clip) => Reports.FindAll(r => r.StartsWith("sound play " + clip + " ")).Count;

        /// <summary>
        /// Parenting the item under a zone and making its body kinematic puts it inside that
        /// container from the start. The jug in the socket and the lid on the cap are set up this
        /// way.
        /// </summary>
        static PickController Into(PickController pc, Component zone)
        {
            pc.transform.SetParent(zone.transform);
            pc.GetComponent<Rigidbody2D>().isKinematic = true;
            return pc;
        }

        void Kitchen(House x, string food = "banana")
        {
            // The prefab parent is inactive, so the juice template does nothing in the scene
            // itself. After mixing, the tests look for a JuiceType object under the fruit
            // container.
            var prefabs = Obj("Prefabs", null, Vector3.zero);
            prefabs.SetActive(false);
            var juice = Obj("Juice", prefabs.transform, Vector3.zero);
            Sprite(juice, "juice", Vector2.one, ItemOrder + 1).color = Color.clear;
            juice.AddComponent<BoxCollider2D>();
            var jt = juice.AddComponent<JuiceType>();
            jt.yellowSpill = Spill("yellow");
            jt.lightGreenSpill = Spill("lightgreen");
            jt.greenSpill = Spill("green");

            var b = Obj("Blender", null, Base);
            Sprite(b, "blender", Vector2.one, ItemOrder);
            b.AddComponent<BoxCollider2D>();
            mixer = b.AddComponent<MixerToggle>();
            fruit = Item("Fruit", new Vector3(-2, -2, 0), Vector2.one / 2, TagName.MixerFruit).GetComponent<SpriteRenderer>();
            // For each fruit, the juice type gets a "<fruit> juice" sprite and the mixer gets a
            // fruit sprite under the fruit's field name. The chosen fruit item shares that same
            // sprite instance, and the tests expect the juice to carry the matching name.
            foreach (string n in new[] { "banana", "lime", "apple", "broccoli", "celery" })
            {
                var pic = S(n);
                Set(jt, n, S(n + " juice"));
                Set(mixer, n, pic);
                if (n == food)
                    fruit.sprite = pic;
            }
            mixer.on = Sprite(Obj("On", b.transform, Vector3.zero), "on", Vector2.one, ItemOrder);
            mixer.off = Sprite(Obj("Off", b.transform, Vector3.zero), "off", Vector2.one, ItemOrder);
            mixer.sound = Clip(x, "blender");
            mixer.JuicePrefab = juice;
            mixer.dirt = Sprite(Obj("Dirt", null, Vector3.zero), "dirt", Vector2.one, 1);
            // Dirt starts transparent; after a spill the blender test expects alpha 1.
            mixer.dirt.color = Color.clear;
            Pick(b).disableMove = true;
            // The socket sits 1.9 above the base. The jug goes into it, and the fruit and cap
            // zones hang off the jug.
            var socket = Zone("Socket", b.transform, new Vector3(0, 1.9f, 0), new Vector2(2, 3), TagName.MixerSocket);
            mixer.mixerSocket = socket.transform;

            var j = Into(Item("Jug", JugAt, new Vector2(2, 3), TagName.MixerSocket), socket);
            jug = j.gameObject.AddComponent<MixerCup>();
            jug.cupsToFill = 2;
            jug.sound = Clip(x, "pour");
            fruits = Zone("Fruits", j.transform, Vector3.zero, new Vector2(1.9f, 2.6f), TagName.MixerFruit);
            mixer.fruitContainer = fruits.transform;
            mixer.capContainer = Zone("Cap", j.transform, new Vector3(0, 1.7f, 0), new Vector2(1.6f, 0.4f), TagName.MixerCap);
            // MixerLock gets the fruit area's collider. The lid test expects that collider to be
            // size zero while the lid is on and the full 1.9 by 2.6 once the lid is removed.
            mixer.capContainer.gameObject.AddComponent<MixerLock>().fruitContainer = fruits.GetComponent<BoxCollider2D>();
            lid = Into(Item("Lid", LidAt, new Vector2(1.6f, 0.3f), TagName.MixerCap), mixer.capContainer);

            var g = Item("Glass", new Vector3(-1, -2, 0), Vector2.one / 2, TagName.CharMouth);
            var fe = g.gameObject.AddComponent<FoodElement>();
            fe.foodSprite = g.GetComponent<SpriteRenderer>();
            // Four food states: the glass's own sprite followed by three empty slots, with 0.5 s
            // between bites.
            fe.foodStates.AddRange(new[] { fe.foodSprite.sprite, null, null, null });
            fe.consumeInterval = 0.5f;
            fe.layerMask = 1 << ZoneLayer;
            fe.sound = Clip(x, "drink");
            glass = g.gameObject.AddComponent<DrinkingCup>();
            // The glass accepts lime and banana. Each juice has stages named "<TYPE> 0" to "<TYPE>
            // 3", and the tests expect stage 3 when full and 0 when drunk.
            glass.drinkType = new[] { Juice(MixerCup.drinkTypes.LIME), Juice(MixerCup.drinkTypes.BANANA) };
        }

        static DrinkingCup.Juice Juice(MixerCup.drinkTypes t) =>
            new DrinkingCup.Juice { juiceType = t, stages = System.Array.ConvertAll(new[] { 0, 1, 2, 3 }, i => S(t + " " + i)) };

        void Drinks(House x)
        {
            var a = Zone("Automat", null, Automat, Vector2.one, TagName.WaterAutomat).gameObject.AddComponent<WaterAutomat>();
            // The cup accepts the hand, automat and mouth tags, so it can be filled at the automat
            // and drunk from. The bottle accepts only the hand tag and raycasts on the zone layer
            // from an offset 0.4 above itself.
            a.ps = water = Obj("Water", a.transform, Vector3.zero).AddComponent<ParticleSystem>();
            a.sound = Clip(x, "water");
            var c = Item("Cup", new Vector3(-3.5f, -2, 0), Vector2.one / 2, TagName.CharHandR, TagName.WaterAutomat, TagName.CharMouth);
            cup = c.gameObject.AddComponent<WaterCup>();
            cup.fullCup = full = Sprite(Obj("Full", c.transform, Vector3.zero), "full cup", Vector2.one / 2, ItemOrder + 1);
            full.color = Color.clear;
            cup.sound = Clip(x, "drink");
            bottle = Item("Bottle", new Vector3(-2.5f, -2, 0), new Vector2(0.3f, 0.8f), TagName.CharHandR);
            var wb = bottle.gameObject.AddComponent<WaterBottle>();
            wb.sound = Clip(x, "gulp");
            wb.offset = new Vector2(0, 0.4f);
            wb.rayCastFilter = 1 << ZoneLayer;
        }

        /// <summary>
        /// Toggles the character panel, drags Mom to the origin and runs one second so she settles,
        /// then returns the world position of her mouth zone.
        /// </summary>
        Vector2 Mouth()
        {
            h.Panel.ShowOrHide();
            Host.Frame();
            Drag(P(h.Mom), Vector2.zero);
            Host.Run(1);
            return P(h.Mom.Mouth.container);
        }

        /// <summary>
        /// Presses on the component and moves the held pointer to the target without releasing, so
        /// the item stays in hand.
        /// </summary>
        void Hold(Component c, Vector2 at)
        {
            Press(P(c));
            MoveTo(P(c), at);
        }

        /// <summary>
        /// Takes the lid off, drops the fruit into the jug, then clicks the base once to start
        /// mixing.
        /// </summary>
        void Mix()
        {
            Drag(LidAt, Away);
            Drag(P(fruit), JugAt);
            Click(Base);
        }

        /// <summary>
        /// Reads the sprite of the JuiceType object that mixing leaves under the fruit container.
        /// </summary>
        Pic Juice() => fruits.GetComponentInChildren<JuiceType>().GetComponent<SpriteRenderer>().sprite;

        // blender
        [Theory]
        [InlineData("banana", "yellow")]
        [InlineData("lime", "lightgreen")]
        [InlineData("apple", "yellow")]
        [InlineData("broccoli", "green")]
        [InlineData("celery", "lightgreen")]
        public void BlenderMixesTheFruitIntoItsJuiceAndSpillsWithoutLid(string food, string spill)
        {
            h = Start(x => Kitchen(x, food));
            Mix();
            // A second click while mixing must not start the sound again, so the blender clip is
            // counted only once.
            Click(Base);
            Assert.Equal(1, Count("blender"));
            // While mixing, the on sprite and the jug collider are off; both return after 2.6 s,
            // and the fruit is destroyed by then.
            Assert.False(mixer.on.enabled || jug.GetComponent<BoxCollider2D>().enabled);
            Host.Run(2.6f);
            Assert.True(mixer.on.enabled && jug.GetComponent<BoxCollider2D>().enabled);
            Assert.True(fruit == null);
            Assert.Equal(food + " juice", Juice().name);
            Assert.Equal(food.ToUpperInvariant(), jug.currentDrink.ToString());
            // The lid was off during mixing, so the dirt renderer takes the spill colour's dirt
            // sprite at full alpha, for example yellow for banana and apple.
            Assert.Equal(spill + " dirt", mixer.dirt.sprite.name);
            Assert.Equal(1f, mixer.dirt.color.a);
        }

        [Fact]
        public void LidShutsTheFruitAreaAndStopsTheSpillAndAClickNeedsAFruit()
        {
            h = Start(x => Kitchen(x));
            var area = fruits.GetComponent<BoxCollider2D>();
            Assert.Equal(Vector2.zero, area.size);
            Drag(LidAt, Away);
            Assert.Equal(new Vector2(1.9f, 2.6f), area.size);
            // Clicking with an empty jug must play nothing.
            Click(Base);
            Assert.False(Played("blender"));
            Drag(P(fruit), JugAt);
            Drag(P(lid), LidAt);
            Assert.Equal(Vector2.zero, area.size);
            // Putting the lid back shrinks the fruit area to zero and disables the fruit's
            // collider; mixing then leaves the dirt transparent.
            Assert.False(fruit.GetComponent<BoxCollider2D>().enabled);
            Click(Base);
            Assert.Equal("banana juice", Juice().name);
            Assert.Equal(0f, mixer.dirt.color.a);
            Host.Run(2.6f);
            jug.mixerIsFilled = false; // emptied, its juice still hidden in the fruit container
            var lime = Item("Lime", new Vector3(-2, -2, 0), Vector2.one / 2, TagName.MixerFruit);
            lime.MainSprite.sprite = mixer.lime;
            // A second fruit shows the jug can be mixed again once mixerIsFilled has been cleared.
            Drag(LidAt, Away);
            Drag(P(lime), JugAt);
            Click(Base);
            Host.Run(2.6f);
            Assert.Equal("lime juice", Juice().name);
        }

        [Fact]
        public void JugFillsEmptyGlassesUntilCupsToFillAndAGlassEmptiesAtAMouth()
        {
            h = Start(x => Kitchen(x));
            var mouth = Mouth();
            Mix();
            Host.Run(2.6f);
            var juice = fruits.GetComponentInChildren<JuiceType>().gameObject;
            // Holding the jug at PourAt tilts it to 10 degrees and fills the empty glass to stage
            // 3 within 0.3 s.
            Hold(jug, PourAt);
            Host.Run(0.3f);
            Assert.Equal("BANANA 3", Look(glass));
            Assert.Equal(10f, jug.transform.localEulerAngles.z, 3);
            MoveTo(PourAt, Away);
            Release();
            Assert.Equal(1, Count("pour"));
            // cupsToFill is 2, so the juice object stays active after the first glass.
            Assert.True(juice.activeSelf);
            Hold(glass, mouth);
            // With 0.5 s between bites, the glass goes from 3 to 2 after 0.55 s and reaches 0
            // within 1.5 s more, playing the drink sound three times.
            Host.Run(0.55f);
            Assert.Equal("BANANA 2", Look(glass));
            Host.Run(1.5f);
            Assert.Equal("BANANA 0", Look(glass));
            Assert.Equal(3, Count("drink"));
            Host.Run(0.6f);
            Assert.Equal(0, glass.GetComponent<FoodElement>().currentState); // empty: no more bites
            Release();
            // The second pour uses up the jug: the juice object is deactivated while pouring and
            // destroyed on release.
            Hold(jug, PourAt);
            Host.Run(0.3f);
            Assert.Equal("BANANA 3", Look(glass));
            Assert.False(juice.activeSelf);
            Release();
            Assert.True(juice == null);
        }

        // food
        [Fact]
        public void FoodAtAMouthIsEatenStageByStage()
        {
            h = Start();
            var mouth = Mouth();
            Hold(h.Food, mouth);
            Host.Run(0.3f);
            // The food is moved away and back after 0.3 s at the mouth. The test expects no bite
            // 0.3 s after the return and the first bite by 0.55 s.
            MoveTo(mouth, Away, 1);
            MoveTo(Away, mouth, 1);
            Host.Run(0.3f);
            Assert.Equal(0, Count("eat"));
            Host.Run(0.25f);
            Assert.Equal("apple bitten", Look(h.Food));
            Assert.Equal(1, Count("eat"));
            Host.Run(0.55f);
            // After its last stage the food object is destroyed, with two eat sounds in all.
            Assert.True(h.Food == null);
            Assert.Equal(2, Count("eat"));
        }

        // water cup
        [Fact]
        public void CupFillsAtTheAutomatAndEmptiesAtAMouth()
        {
            h = Start(Drinks);
            var mouth = Mouth();
            Hold(cup, mouth);
            // An empty cup at a mouth must not play the drink sound.
            Host.Run(0.6f);
            Assert.False(Played("drink"));
            MoveTo(mouth, Automat);
            // Water starts within 0.55 s at the automat and stops after another 1.1 s. By then the
            // full-cup overlay is opaque and the water sound has stopped.
            Host.Run(0.55f);
            Assert.True(water.isPlaying && Played("water"));
            Host.Run(1.1f);
            Assert.Equal(1f, full.color.a);
            Assert.False(water.isPlaying);
            Assert.Contains("sound stop water", Reports);
            MoveTo(Automat, mouth);
            Host.Run(0.55f);
            // Drinking clears the overlay back to transparent.
            Assert.Equal(0f, full.color.a);
            Assert.True(Played("drink"));
        }

        [Fact]
        public void LeavingTheAutomatEarlyLeavesTheCupEmpty()
        {
            h = Start(Drinks);
            Hold(cup, Automat);
            // Leaving the automat after 0.3 s must stop the water and its sound and keep the
            // overlay transparent.
            Host.Run(0.3f);
            MoveTo(Automat, Away, 1);
            Host.Run(1.5f);
            Assert.False(water.isPlaying);
            Assert.Contains("sound stop water", Reports);
            Assert.Equal(0f, full.color.a);
        }

        // water bottle
        [Fact]
        public void BottleSoundPlaysOnlyWhileAtAMouth()
        {
            h = Start(Drinks);
            // The hold point is 0.4 below the mouth, matching the bottle's raycast offset.
            var neck = Mouth() - new Vector2(0, 0.4f);
            Hold(bottle, neck);
            Host.Run(0.5f);
            Assert.Equal(1, Count("gulp"));
            // Leaving the mouth stops the gulp sound and returning plays it again. Releasing stops
            // it a second time, giving two stop lines.
            MoveTo(neck, Away, 1);
            Assert.Contains("sound stop gulp", Reports);
            MoveTo(Away, neck, 1);
            Assert.Equal(2, Count("gulp"));
            Release();
            Assert.Equal(2, Reports.FindAll(r => r == "sound stop gulp").Count);
        }
    }
}
