using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zalmera.Example
{
    /// <summary>
    /// A small house built in code the way a Unity scene would hold it, inside one Host.Scene call:
    /// camera, ground, managers, the characters menu, MOM and BOY, a chair, a bed and a few props.
    /// Every object made is a public field. The caller resets the host (Host.Reset) first.
    /// World: the camera shows x -8.9..8.9, y -5..5; the floor's top is at FloorY; the characters
    /// menu is a strip at the left edge (x = MenuX). Layers: 8 GroundColliders, 9 Pick (items and
    /// characters, InputManager.pickLayer), 10 Zones (drop zones, FoodElement.layerMask).
    /// </summary>
    public class House
    {
        public const int GroundLayer = 8, PickLayer = 9, ZoneLayer = 10;
        public const float FloorY = -3f, MenuX = -7.6f;
        public const int CharacterOrder = 10, ItemOrder = 20;

        /// <summary>Every clip the house's scripts play, each 0.5 s long.</summary>
        public static readonly string[] ClipNames = {
            "pick item", "drop item", "grab character", "General Drop Sound", "Put on Hat",
            "character to menu", "light on", "light off", "eat" };

        public Camera Cam;
        public BoxCollider2D Ground;
        public GameManager Game;
        public SaveManager Saves;
        public EventsManager Events;
        public SoundManager Sounds;
        public InputManager Pointer;
        public MenuCanvas Menu;
        public UICharactersPanel Panel;                 // its Camera object holds the menu slots
        public MenuLayout CharactersLayout;             // on the panel object, area centred at (MenuX, 0)
        public List<Transform> MenuSlots = new List<Transform>();
        public ScreenManager Screens;                   // starts in Scene.Type.House
        public UICanvasMainScene MainCanvas;
        public GameObject CrossPromo;                   // the cross-promo panel, closed
        public BackButton Back;
        public CharController Mom, Boy;
        public List<CharController> Characters = new List<CharController>();
        public Container Chair, Bed;                    // SittingArea / SleepingArea, each with its sprite
        public PickController Hat, Shoes, Lamp, Food;
        public HideHair HatHair;
        public RescaleOnCharHat HatRescale;
        public Shoe ShoePair;
        public LightBulb LampLight;
        public FoodElement FoodBite;

        public static House Build(Action<House> extra = null)
        {
            var h = new House();
            Host.Scene(() =>
            {
                Host.SetLayerName(GroundLayer, "GroundColliders");
                Host.SetLayerName(PickLayer, "Pick");
                Host.SetLayerName(ZoneLayer, "Zones");
                // A fresh start of the game: the characters' static counters begin again.
                CharController.CharCount = 0;
                CharController.HoldingCharacter = false;

                h.Cam = Obj("Main Camera", null, new Vector3(0, 0, -10)).AddComponent<Camera>();
                h.Cam.orthographic = true;
                h.Cam.orthographicSize = 5;

                // Deep enough that a seated or lying figure's collider stays within the ground.
                var floor = Obj("Ground", null, new Vector3(0, FloorY - 2.5f, 0));
                floor.layer = GroundLayer;
                Sprite(floor, "floor", new Vector2(40, 5), 0);
                h.Ground = floor.AddComponent<BoxCollider2D>();
                h.Ground.size = new Vector2(40, 5);

                h.Game = Obj("GameManager", null, Vector3.zero).AddComponent<GameManager>();
                h.Saves = Obj("SaveManager", null, Vector3.zero).AddComponent<SaveManager>();
                h.Events = Obj("EventsManager", null, Vector3.zero).AddComponent<EventsManager>();
                h.Sounds = Obj("SoundManager", null, Vector3.zero).AddComponent<SoundManager>();
                foreach (string clip in ClipNames)
                    h.Sounds.effects.Add(new AudioClip(clip, 0.5f));
                h.Pointer = Obj("InputManager", null, Vector3.zero).AddComponent<InputManager>();
                h.Pointer.pickLayer = 1 << PickLayer;

                BuildMenu(h);

                h.Screens = Obj("ScreenManager", null, Vector3.zero).AddComponent<ScreenManager>();
                h.Screens.currentScene = Scene.Type.House;
                var canvas = Obj("UICanvasMainScene", null, Vector3.zero);
                h.MainCanvas = canvas.AddComponent<UICanvasMainScene>();
                h.CrossPromo = Obj("CrossPromo", canvas.transform, Vector3.zero);
                h.CrossPromo.SetActive(false);
                h.MainCanvas.screenCrossPromo.panel = h.CrossPromo;
                h.Back = Obj("BackButton", null, Vector3.zero).AddComponent<BackButton>();

                h.Mom = Character("MOM", CharController.CharacterType.MOM, new Vector3(-2, FloorY + 1.8f, 0));
                h.Boy = Character("BOY", CharController.CharacterType.BOY, new Vector3(-4, FloorY + 1.2f, 0));
                h.Characters.Add(h.Mom);
                h.Characters.Add(h.Boy);

                h.Chair = Zone("Chair", null, new Vector3(2.8f, FloorY + 0.8f, 0), new Vector2(1.4f, 1.6f), TagName.SittingArea);
                Sprite(h.Chair.gameObject, "chair", new Vector2(1.4f, 1.6f), 5);
                h.Bed = Zone("Bed", null, new Vector3(7.2f, FloorY + 0.5f, 0), new Vector2(3, 1), TagName.SleepingArea);
                Sprite(h.Bed.gameObject, "bed", new Vector2(3, 1), 4);

                BuildProps(h);
                extra?.Invoke(h);
            });
            return h;
        }

        /// <summary>The menu canvas with its stars image and the characters panel: its Animator,
        /// its Camera object (no Camera component) holding the slots, and the characters layout.</summary>
        static void BuildMenu(House h)
        {
            var canvas = Obj("MenuCanvas", null, Vector3.zero);
            h.Menu = canvas.AddComponent<MenuCanvas>();
            var stars = new GameObject("StarsImage", typeof(RectTransform));
            stars.transform.SetParent(canvas.transform, false);
            h.Menu.StarsImage = stars.AddComponent<Image>();
            h.Menu.StarsImage.sprite = new UnityEngine.Sprite("stars", new Vector2(0.5f, 0.5f));

            var panel = Obj("CharactersPanel", canvas.transform, new Vector3(MenuX, 0, 0));
            h.Panel = panel.AddComponent<UICharactersPanel>();
            h.Panel.anim = panel.AddComponent<Animator>();
            h.Panel.anim.SetStateLength("show", 0.5f);
            h.Panel.anim.SetStateLength("hide", 0.5f);
            h.Panel.anim.Play("hide"); // its default state: hidden
            h.Panel.Camera = Obj("Camera", panel.transform, Vector3.zero).transform;
            foreach (float y in new[] { 2.8f, -0.4f, -3.2f })
                h.MenuSlots.Add(Obj("Slot " + (h.MenuSlots.Count + 1), h.Panel.Camera, new Vector3(0, y, 0)).transform);

            h.CharactersLayout = panel.AddComponent<MenuLayout>();
            h.CharactersLayout.type = MenuLayout.LayoutType.CharactersLayout;
            h.CharactersLayout.panel = h.Panel;
            h.CharactersLayout.slots.AddRange(h.MenuSlots);
            h.CharactersLayout.areaSize = new Vector2(2.4f, 10);
            h.CharactersLayout.addSound = h.Sounds.GetClip(SoundManager.SoundType.Effect, "character to menu");
            h.Menu.layouts.Add(h.CharactersLayout);
        }

        /// <summary>A hat, a pair of shoes, a lamp on the wall and an apple.</summary>
        static void BuildProps(House h)
        {
            h.Hat = Item("Hat", new Vector3(1.3f, FloorY + 0.25f, 0), new Vector2(0.8f, 0.5f),
                TagName.CharHat, TagName.CharHandL, TagName.CharHandR);
            h.HatHair = h.Hat.gameObject.AddComponent<HideHair>();
            h.HatRescale = h.Hat.gameObject.AddComponent<RescaleOnCharHat>();
            h.HatRescale.newScaleForDad = h.HatRescale.newScaleForMom = Vector3.one;
            h.HatRescale.newScaleForTeen = new Vector3(0.9f, 0.9f, 1);
            h.HatRescale.newScaleForKid = new Vector3(0.8f, 0.8f, 1);

            // Shoes: the worn pair ("On", hidden until worn) and the loose pair ("Off", whose
            // disabled box is the loose-shoe collider Shoe swaps in).
            var shoes = Obj("Shoes", null, new Vector3(4.8f, FloorY + 0.15f, 0));
            shoes.layer = PickLayer;
            var box = shoes.AddComponent<BoxCollider2D>();
            box.size = new Vector2(0.9f, 0.3f);
            shoes.AddComponent<Rigidbody2D>();
            var on = Obj("On", shoes.transform, Vector3.zero);
            var off = Obj("Off", shoes.transform, Vector3.zero);
            var offBox = off.AddComponent<BoxCollider2D>();
            offBox.size = new Vector2(0.8f, 0.3f);
            offBox.enabled = false;
            h.ShoePair = shoes.AddComponent<Shoe>();
            h.ShoePair.leftShoeOn = Sprite(Obj("Left", on.transform, new Vector3(-0.2f, 0, 0)), "shoe on", new Vector2(0.35f, 0.2f), ItemOrder);
            h.ShoePair.rightShoeOn = Sprite(Obj("Right", on.transform, new Vector3(0.2f, 0, 0)), "shoe on", new Vector2(0.35f, 0.2f), ItemOrder);
            h.ShoePair.rightShoeOn.transform.localScale = new Vector3(-1, 1, 1);
            h.ShoePair.leftShoeOn.enabled = h.ShoePair.rightShoeOn.enabled = false;
            h.ShoePair.leftShoeOff = Sprite(Obj("Left", off.transform, new Vector3(-0.2f, 0, 0)), "shoe off", new Vector2(0.35f, 0.3f), ItemOrder);
            h.ShoePair.rightShoeOff = Sprite(Obj("Right", off.transform, new Vector3(0.2f, 0, 0)), "shoe off", new Vector2(0.35f, 0.3f), ItemOrder);
            h.ShoePair.shoeRotationZSitLeft = h.ShoePair.shoeRotationZSitRight = 20;
            h.ShoePair.showRotationZSleepLeft = h.ShoePair.showRotationZSleepRight = 90;
            h.ShoePair.shoeSitPositionLeft = h.ShoePair.shoeSitPositionRight = new Vector2(0.25f, 0.05f);
            h.ShoePair.shoeSleepPositionLeft = h.ShoePair.shoeSleepPositionRight = new Vector2(0.1f, 0);
            h.Shoes = Pick(shoes, TagName.CharFeet);

            // Lamp: click only; its first sprite is the light LightBulb switches, then the lamp itself.
            var lamp = Obj("Lamp", null, new Vector3(5, 2.5f, 0));
            lamp.layer = PickLayer;
            lamp.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.2f);
            Sprite(Obj("Light", lamp.transform, new Vector3(0, -0.7f, 0)), "lamp light", new Vector2(1.2f, 0.6f), ItemOrder + 1);
            Sprite(Obj("Shade", lamp.transform, Vector3.zero), "lamp", new Vector2(0.8f, 1.2f), ItemOrder);
            h.LampLight = lamp.AddComponent<LightBulb>();
            h.LampLight.onSound = h.Sounds.GetClip(SoundManager.SoundType.Effect, "light on");
            h.LampLight.offSound = h.Sounds.GetClip(SoundManager.SoundType.Effect, "light off");
            h.Lamp = Pick(lamp);
            h.Lamp.disableMove = true;

            // Apple: two bites (state 2 -> 1 -> 0, gone at 0) at a mouth, 0.5 s each.
            h.Food = Item("Apple", new Vector3(4, FloorY + 0.2f, 0), new Vector2(0.4f, 0.4f),
                TagName.CharHandL, TagName.CharHandR, TagName.CharMouth);
            h.FoodBite = h.Food.gameObject.AddComponent<FoodElement>();
            h.FoodBite.foodSprite = h.Food.GetComponent<SpriteRenderer>();
            h.FoodBite.foodStates = new List<UnityEngine.Sprite> {
                new UnityEngine.Sprite("apple core", new Vector2(0.2f, 0.4f)),
                new UnityEngine.Sprite("apple bitten", new Vector2(0.4f, 0.4f)),
                h.FoodBite.foodSprite.sprite };
            h.FoodBite.currentState = 2;
            h.FoodBite.consumeInterval = 0.5f;
            h.FoodBite.destroyIfStageZero = true;
            h.FoodBite.layerMask = 1 << ZoneLayer;
            h.FoodBite.sound = h.Sounds.GetClip(SoundManager.SoundType.Effect, "eat");
        }

        // ---------------------------------------------------------------- makers

        /// <summary>An empty object at localPos under parent (world position when parent is null).</summary>
        public static GameObject Obj(string name, Transform parent, Vector3 localPos)
        {
            var go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            go.transform.localPosition = localPos;
            return go;
        }

        /// <summary>A SpriteRenderer on go showing a blank placeholder sprite of that size.</summary>
        public static SpriteRenderer Sprite(GameObject go, string spriteName, Vector2 size, int order)
        {
            var sr = go.AddComponent<SpriteRenderer>();
            sr.sprite = new UnityEngine.Sprite(spriteName, size);
            sr.sortingOrder = order;
            return sr;
        }

        /// <summary>A drop zone: trigger BoxCollider2D of that size and a Container of that kind, on the Zones layer.</summary>
        public static Container Zone(string name, Transform parent, Vector3 localPos, Vector2 size, TagName tag)
        {
            var go = Obj(name, parent, localPos);
            go.layer = ZoneLayer;
            var box = go.AddComponent<BoxCollider2D>();
            box.size = size;
            box.isTrigger = true;
            var con = go.AddComponent<Container>();
            con.tagName = tag;
            return con;
        }

        /// <summary>Puts go on the Pick layer with a PickController taking those zone kinds.</summary>
        public static PickController Pick(GameObject go, params TagName[] acceptedBy)
        {
            go.layer = PickLayer;
            var pc = go.AddComponent<PickController>();
            pc.acceptedBy.AddRange(acceptedBy);
            return pc;
        }

        /// <summary>A loose item at world pos: sprite (order ItemOrder), BoxCollider2D, a dynamic
        /// Rigidbody2D (it falls until it lands; set isKinematic to keep it in the air) and a
        /// PickController going into those zone kinds.</summary>
        public static PickController Item(string name, Vector3 pos, Vector2 size, params TagName[] acceptedBy)
        {
            var go = Obj(name, null, pos);
            Sprite(go, name.ToLowerInvariant(), size, ItemOrder);
            go.AddComponent<BoxCollider2D>().size = size;
            go.AddComponent<Rigidbody2D>();
            return Pick(go, acceptedBy);
        }

        /// <summary>Character size by type: adults, teens, kids, babies.</summary>
        public static Vector2 CharacterSize(CharController.CharacterType type)
        {
            switch (type)
            {
                case CharController.CharacterType.DAD:
                case CharController.CharacterType.MOM: return new Vector2(1.4f, 3.6f);
                case CharController.CharacterType.TEENBOY:
                case CharController.CharacterType.TEENGIRL: return new Vector2(1.2f, 3f);
                case CharController.CharacterType.BOY:
                case CharController.CharacterType.GIRL: return new Vector2(1f, 2.4f);
                default: return new Vector2(0.8f, 1.4f);
            }
        }

        /// <summary>
        /// A whole character at world pos (its centre; FloorY + height / 2 stands it on the floor):
        /// root  CharController, PickController (IgnoreSounds), BoxCollider2D, PolygonCollider2D,
        ///       Rigidbody2D, MenuLockItem (unlocked), ClothSetup; Pick layer
        ///   [0] Body   the main sprite (Standing / Sitting / Sleeping); zones LeftHand, RightHand,
        ///              Neck, Outfit (Clothing), Accesories, Feet (Feet)
        ///   [1] Head   HeadChilds (hairWhileHatIsOn, sweating); zones Hair (holding the hair item,
        ///              a PickController without collider), Hat, Glasses, Mouth; Eyes (EyeBlinking)
        /// so the Hat, Hair and Outfit zones sit two levels under the character. Its visibility
        /// prefab is an inactive root object "NAME Visibility" (SpriteRenderer + Visibiliti).
        /// Babies may also go into hands; every character goes into seats, beds and standing areas.
        /// </summary>
        public static CharController Character(string name, CharController.CharacterType type, Vector3 pos)
        {
            Vector2 s = CharacterSize(type);
            float w = s.x, hgt = s.y;
            string low = name.ToLowerInvariant();

            var root = Obj(name, null, pos);
            root.AddComponent<BoxCollider2D>().size = s;        // the body's own collider (landing)
            root.AddComponent<PolygonCollider2D>().size = s;
            root.AddComponent<Rigidbody2D>();
            var pc = Pick(root, TagName.SittingArea, TagName.SleepingArea, TagName.StandingArea, TagName.Characters);
            if (type == CharController.CharacterType.BABYBOY || type == CharController.CharacterType.BABAYGIRL)
                pc.acceptedBy.AddRange(new[] { TagName.CharHandL, TagName.CharHandR });
            pc.IgnoreSounds = true;
            root.AddComponent<MenuLockItem>().IsLocked = false;
            root.AddComponent<ClothSetup>();
            var cc = root.AddComponent<CharController>();
            cc.CharType = type;
            cc.Standing = new UnityEngine.Sprite(low + " standing", s);
            cc.Sitting = new UnityEngine.Sprite(low + " sitting", new Vector2(w, hgt * 0.8f));
            cc.Sleeping = new UnityEngine.Sprite(low + " sleeping", s);

            var body = Obj("Body", root.transform, Vector3.zero);
            body.AddComponent<SpriteRenderer>().sprite = cc.Standing;
            body.GetComponent<SpriteRenderer>().sortingOrder = CharacterOrder;
            var head = Obj("Head", root.transform, new Vector3(0, 0.36f * hgt, 0));

            cc.LeftHand = Slot(Zone("LeftHand", body.transform, new Vector3(-0.5f * w, 0, 0), new Vector2(0.35f * w, 0.1f * hgt), TagName.CharHandL),
                new Vector3(-0.45f * w, -0.05f * hgt, 0));
            cc.RightHand = Slot(Zone("RightHand", body.transform, new Vector3(0.5f * w, 0, 0), new Vector2(0.35f * w, 0.1f * hgt), TagName.CharHandR),
                new Vector3(0.45f * w, -0.05f * hgt, 0));
            cc.Neck = Slot(Zone("Neck", body.transform, new Vector3(0, 0.22f * hgt, 0), new Vector2(0.4f * w, 0.06f * hgt), TagName.CharNeck));
            cc.Outfit = Slot(Zone("Outfit", body.transform, new Vector3(0, 0.02f * hgt, 0), new Vector2(0.9f * w, 0.35f * hgt), TagName.CharOutfit));
            cc.Outfit.container.gameObject.AddComponent<Clothing>();
            cc.Accesories = Slot(Zone("Accesories", body.transform, new Vector3(0, 0.1f * hgt, 0), new Vector2(0.5f * w, 0.08f * hgt), TagName.CharAccesory));
            cc.Feet = Slot(Zone("Feet", body.transform, new Vector3(0, -0.45f * hgt, 0), new Vector2(0.8f * w, 0.1f * hgt), TagName.CharFeet),
                new Vector3(0.25f * w, -0.3f * hgt, 0), new Vector3(0, -0.45f * hgt, 0));
            cc.Feet.container.gameObject.AddComponent<Feet>();

            var headChilds = head.AddComponent<HeadChilds>();
            cc.Hair = Slot(Zone("Hair", head.transform, new Vector3(0, 0.06f * hgt, 0), new Vector2(0.8f * w, 0.2f * hgt), TagName.CharHair));
            var hair = Obj(name + " Hair", cc.Hair.container.transform, Vector3.zero);
            Sprite(hair, low + " hair", new Vector2(0.8f * w, 0.2f * hgt), CharacterOrder + 2);
            hair.AddComponent<PickController>().acceptedBy.Add(TagName.CharHair);
            cc.Hat = Slot(Zone("Hat", head.transform, new Vector3(0, 0.1f * hgt, 0), new Vector2(0.8f * w, 0.1f * hgt), TagName.CharHat));
            cc.Glasess = Slot(Zone("Glasses", head.transform, new Vector3(0, -0.02f * hgt, 0), new Vector2(0.7f * w, 0.06f * hgt), TagName.CharGlasses));
            cc.Mouth = Slot(Zone("Mouth", head.transform, new Vector3(0, -0.08f * hgt, 0), new Vector2(0.4f * w, 0.05f * hgt), TagName.CharMouth));
            var hatHair = Sprite(Obj("HairWhileHatIsOn", head.transform, new Vector3(0, 0.02f * hgt, 0)), low + " hat hair",
                new Vector2(0.8f * w, 0.12f * hgt), CharacterOrder + 2);
            hatHair.enabled = false;
            headChilds.hairWhileHatIsOn = hatHair.transform;
            headChilds.sweating = Obj("Sweat", head.transform, Vector3.zero).AddComponent<ParticleSystem>();
            headChilds.sweating.gameObject.AddComponent<ParticleSystemRenderer>();
            Sprite(Obj("Eyes", head.transform, new Vector3(0, 0.02f * hgt, 0)), low + " eyes closed",
                new Vector2(0.5f * w, 0.03f * hgt), CharacterOrder + 3).gameObject.AddComponent<EyeBlinking>();

            var vis = Obj(name + " Visibility", null, Vector3.zero);
            Sprite(vis, "visibility", new Vector2(0.2f, 0.2f), 0);
            vis.AddComponent<Visibiliti>();
            vis.SetActive(false);
            cc.visibilityPrefab = vis;
            return cc;
        }

        static CharController.CharContainer Slot(Container con, Vector3 sitOffset = default, Vector3 sleepOffset = default)
        {
            return new CharController.CharContainer { container = con, sitOffset = sitOffset, sleepOffset = sleepOffset };
        }
    }
}
