/*
 * Tests three shop props: the outfit display with arrows and curtains, the cash register that
 * spawns a bill, and the wrapped gift that unwraps into a doll. Each Build method is passed to
 * Start as the setup callback and stores what it creates in fields for the assertions. Up, Down
 * and Till are world points aimed at the buttons, so Press, Click and Drag at them hit those
 * buttons.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Zalmera.Example;
using static Zalmera.Example.House;

namespace Zalmera.Tests
{
    public class ShopTests : World
    {
        /// <summary>
        /// Up and Down are also the positions passed to Button when placing the arrows, so click
        /// targets and buttons stay aligned. Till aims at the till button placed at x -2.5.
        /// </summary>
        static readonly Vector2 Up = new Vector2(-3, 2), Down = new Vector2(-3, 0.5f), Till = new Vector2(-2.5f, -2);
        /// <summary>
        /// Three outfit slots per side, which Shown reports as six digits, left side first.
        /// </summary>
        readonly GameObject[] left = new GameObject[3], right = new GameObject[3];
        ShopArrow shop;
        Animator curtainL, curtainR;
        CashMachine till;
        Transform spot;
        WrappedGift gift;
        GameObject doll;

        /// <summary>
        /// The curtains are built after the sounds are assigned, because Curtain copies
        /// shop.openingSound and closingSound into each toggle.
        /// </summary>
        void BuildShop(House h)
        {
            var go = Obj("Shop", null, Vector3.zero);
            shop = go.AddComponent<ShopArrow>();
            shop.upArrow = Button("Up", go.transform, Up, 30);
            shop.downArrow = Button("Down", go.transform, Down, 30);
            shop.GreenArrow = new Sprite("green", Vector2.one);
            shop.block = Obj("Block", go.transform, Vector3.zero);
            shop.openingSound = Clip(h, "curtain open");
            shop.closingSound = Clip(h, "curtain close");
            shop.leftCurtainAnimation = curtainL = Curtain(0);
            shop.rightCurtainAnimation = curtainR = Curtain(1.5f);
            for (int i = 0; i < 3; i++)
            {
                left[i] = Obj("L" + i, null, Vector3.zero);
                right[i] = Obj("R" + i, null, Vector3.zero);
            }
            shop.leftDummyOutfits = left;
            shop.rightDummyOutfits = right;
        }

        /// <summary>
        /// Creates a sprite with a collider and a pick controller whose movement is disabled. It
        /// can be pressed or clicked but not dragged away.
        /// </summary>
        static GameObject Button(string name, Transform parent, Vector3 pos, int order)
        {
            var go = Obj(name, parent, pos);
            House.Sprite(go, name, Vector2.one, order);
            go.AddComponent<BoxCollider2D>();
            Pick(go).disableMove = true;
            return go;
        }

        /// <summary>
        /// Each curtain is itself a clickable button. Its ToggleAnimation switches its own Animator
        /// between the "Open" and "Close" states.
        /// </summary>
        Animator Curtain(float x)
        {
            var t = Button("Curtain", null, new Vector3(x, 1, 0), 25).AddComponent<ToggleAnimation>();
            t.Anim = t.gameObject.AddComponent<Animator>();
            t.AnimatinName1 = "Open";
            t.AnimatinName2 = "Close";
            t.sound1 = shop.openingSound;
            t.sound2 = shop.closingSound;
            return t.Anim;
        }

        static string SpriteOf(GameObject go) => go.GetComponentInChildren<SpriteRenderer>().sprite.name;

        /// <summary>
        /// For example, "010010" means the second outfit on each side is active and the rest are
        /// hidden.
        /// </summary>
        string Shown() => string.Concat(left.Concat(right).Select(o => o.activeSelf ? 1 : 0));

        // outfit shop
        [Fact]
        public void UpShowsNextOutfitBehindCurtains()
        {
            Start(BuildShop);
            // Holding Up swaps the arrow to the green sprite, raises the block and opens both
            // curtains. Releasing restores the "Up" sprite.
            Press(Up);
            Assert.Equal("green", SpriteOf(shop.upArrow));
            Assert.True(shop.block.activeSelf);
            Assert.Equal("Open", curtainL.CurrentState);
            Assert.Equal("Open", curtainR.CurrentState);
            Release();
            Assert.Equal("Up", SpriteOf(shop.upArrow));
            // One second later the curtains are closing over outfit 1 on both sides. The block
            // stays up until one more second has passed.
            Host.Run(1f);
            Assert.Equal("010010", Shown());
            Assert.Equal("Close", curtainL.CurrentState);
            Assert.Equal("Close", curtainR.CurrentState);
            Assert.True(shop.block.activeSelf);
            Host.Run(1f);
            Assert.False(shop.block.activeSelf);
        }

        [Fact]
        public void OutfitsWrapAndCurtainsStayInStep()
        {
            Start(BuildShop);
            // Clicking the left curtain first toggles it on its own. The later checks show the
            // arrow cycle and the curtain toggle still agree afterwards.
            Click(curtainL.transform.position);
            Click(Down);
            Click(Down);
            Host.Run(2.1f);
            // Index 2 after the two Down clicks, and index 0 after Up from there, show the outfit
            // index wrapping at both ends.
            Assert.Equal("001001", Shown());
            Click(Up);
            Assert.Equal("Open", curtainR.CurrentState);
            Host.Run(2.1f);
            Assert.Equal("100100", Shown());
            Assert.Equal("Close", curtainL.CurrentState);
            Click(curtainL.transform.position);
            Assert.Equal("Open", curtainL.CurrentState);
        }

        /// <summary>
        /// The bill prefab starts inactive and is handed to the ObjectSpawner, which places copies
        /// under the Spot child of the drawer.
        /// </summary>
        void BuildTill(House h)
        {
            var bill = Item("Bill", Vector3.zero, Vector2.one / 2, TagName.CharHandL).gameObject;
            bill.AddComponent<CashBill>().onFloorSprite = new Sprite("flat bill", Vector2.one);
            bill.SetActive(false);
            var go = Button("Till", null, new Vector3(-2.5f, FloorY + 0.6f, 0), 15);
            till = go.AddComponent<CashMachine>();
            var drawer = Obj("Drawer", go.transform, new Vector3(0, -0.5f, 0));
            till.Drawer = House.Sprite(drawer, "drawer", Vector2.one, 16);
            till.Drawer.enabled = false;
            till.objectSpawner = go.AddComponent<ObjectSpawner>();
            till.objectSpawner.prefab = bill;
            till.objectSpawner.generateInThis = spot = Obj("Spot", drawer.transform, Vector3.zero).transform;
            till.onSound = Clip(h, "drawer open");
            till.offSound = Clip(h, "drawer close");
        }

        // cash register
        [Fact]
        public void ClickOpensDrawerWithSoundAndBill()
        {
            Start(BuildTill);
            Click(Till);
            // One click shows the drawer sprite, plays the open sound and leaves an active bill
            // under the spot.
            Assert.True(till.Drawer.enabled);
            Assert.True(Played("drawer open"));
            Assert.True(spot.GetChild(0).gameObject.activeInHierarchy);
        }

        [Fact]
        public void DrawerSpawnsOnlyWhenOpenedEmpty()
        {
            Start(BuildTill);
            Click(Till);
            var bill = spot.GetChild(0).gameObject;
            // The second click closes the drawer. Reopening it with the bill still inside leaves
            // one child, so no second bill is spawned.
            Click(Till);
            Assert.False(till.Drawer.enabled);
            Assert.True(Played("drawer close"));
            Click(Till);
            Assert.Equal(1, spot.childCount);
            // Dragging the bill out onto the floor swaps it to "flat bill". The spot is then
            // empty, so closing and reopening spawns exactly one new bill.
            Drag(spot.position, Vector2.zero);
            Assert.Equal("flat bill", SpriteOf(bill));
            Click(Till);
            Click(Till);
            Assert.Equal(1, spot.childCount);
        }

        void BuildGift(House h)
        {
            // The doll starts inactive. The gift's original field points at it, and the doll is
            // shown in the gift's place when the gift unwraps.
            doll = Item("Doll", Vector3.zero, new Vector2(0.5f, 0.8f), TagName.CharHandL).gameObject;
            doll.SetActive(false);
            gift = Item("Gift", new Vector3(-1, FloorY + 0.3f, 0), new Vector2(0.6f, 0.6f)).gameObject.AddComponent<WrappedGift>();
            gift.original = doll;
            gift.clip = Clip(h, "unwrap_gift");
        }

        // wrapped gift
        [Fact]
        public void GiftHeldStillUnwraps()
        {
            Start(BuildGift);
            // Carries the gift to the origin and holds it there. After 1.5 s the sound plays, the
            // gift hides and the doll appears. After release the doll settles at x 0 and y FloorY
            // + 0.4.
            Press(gift.transform.position);
            MoveTo(gift.transform.position, Vector2.zero);
            Host.Run(1.5f);
            Assert.True(Played("unwrap_gift"));
            Assert.False(gift.gameObject.activeSelf);
            Assert.True(doll.activeSelf);
            Release();
            Host.Run(1f);
            Assert.Equal(0, doll.transform.position.x, 3);
            Assert.Equal(FloorY + 0.4f, doll.transform.position.y, 2);
        }

        [Fact]
        public void OnlyAnUnbrokenHoldUnwraps()
        {
            Start(BuildGift);
            Vector2 at = gift.transform.position;
            Press(at);
            Host.Run(1f);
            // Moving the pointer one unit after a one-second hold breaks the hold. The gift stays
            // tilted while held and straightens on release, and a fresh one-second press does not
            // unwrap it.
            MoveTo(at, at + Vector2.right);
            Host.Run(1f);
            Assert.NotEqual(0, gift.transform.eulerAngles.z);
            Release();
            Assert.Equal(0, gift.transform.eulerAngles.z);
            Press(gift.transform.position);
            Host.Run(1f);
            Assert.False(doll.activeSelf);
        }
    }
}
