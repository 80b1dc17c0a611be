/*
 * Tests currencies, saving, lock items and the sound manager. Calling Restart and then Start acts
 * as a relaunch, so any value asserted after it must have been saved. Balance returns a reference
 * to the GameManager field for a currency, so tests can set and read a balance through one helper.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zalmera.Example;
using static Zalmera.Example.House;
using Currency = Zalmera.MenuLockItem.CurrencyType;

namespace Zalmera.Tests
{
    public class StateTests : World
    {
        /// <summary>
        /// The effect sound type used by every sound-manager call below.
        /// </summary>
        const SoundManager.SoundType Fx = SoundManager.SoundType.Effect;

        /// <summary>
        /// Creates a MenuLockItem on a fresh object. Its name matters because, as the restart tests
        /// show, saved lock state is matched by name.
        /// </summary>
        static MenuLockItem Lock(string name, bool locked, int price, Currency currency = Currency.Stars)
        {
            var item = Obj(name, null, Vector3.zero).AddComponent<MenuLockItem>();
            item.IsLocked = locked;
            item.Price = price;
            item.currency = currency;
            return item;
        }

        /// <summary>
        /// Returns a ref, so callers can assign through it, as in Balance(g, c) = 5. Any currency
        /// other than Hearts and Iap falls through to StarsColected.
        /// </summary>
        static ref int Balance(GameManager g, Currency c)
        {
            if (c == Currency.Hearts)
                return ref g.HeartsCollected;
            if (c == Currency.Iap)
                return ref g.IAPCollected;
            return ref g.StarsColected;
        }

        /// <summary>
        /// Only the report lines that start with "sound", in their logged order.
        /// </summary>
        List<string> Sounds() => Reports.FindAll(r => r.StartsWith("sound"));

        // currency and saving
        [Fact]
        public void TestButtonsChangeBalancesThatARestartLoadsBack()
        {
            Test test = null;
            var h = Start(x => test = Obj("Test", null, Vector3.zero).AddComponent<Test>());
            int changed = 0;
            h.Menu.StarsAmmountChanged += () => changed++;
            // Four rounds add 4 of each currency, then one heart, two stars and one Iap are
            // removed. That is 12 + 4 = 16 changes, leaving saved balances of 3, 2 and 3.
            for (int i = 0; i < 4; i++)
            {
                test.AddHeart();
                test.AddStar();
                test.AddIap();
            }
            test.DecreaseHeart();
            test.DecreaseStar();
            test.DecreaseStar();
            test.DecreaseIap();
            Assert.Equal(16, changed); // every change refreshes the stars bar, hearts too
            Restart();
            h = Start();
            Assert.Equal((3, 2, 3), (h.Game.HeartsCollected, h.Game.StarsColected, h.Game.IAPCollected));
        }

        [Fact]
        public void StarFliesToTheCounterInHalfASecondThenCountsAndIsSaved()
        {
            StarItem star = null;
            var h = Start(x =>
            {
                // The counter at (-6, 4) and the star at (4, -2) have their midpoint at (-1, 1).
                // The star should be near there after half of its 0.5 s flight.
                x.Menu.StarsImage.transform.position = new Vector3(-6, 4, 0);
                star = Obj("Star", null, new Vector3(4, -2, 0)).AddComponent<StarItem>();
            });
            star.StarGo();
            Host.Run(0.25f);
            Assert.True(((Vector2)star.transform.position - new Vector2(-1, 1)).magnitude < 0.7f, star.transform.position.ToString());
            Assert.Equal(0, h.Game.StarsColected);
            Host.Run(0.25f);
            // The star object is destroyed on arrival, and only then is it counted.
            Assert.True(star == null);
            Assert.Equal(1, h.Game.StarsColected);
            Restart();
            Assert.Equal(1, Start().Game.StarsColected);
        }

        /// <summary>
        /// Third row as an example: owned 5 starts the balance at 4, and AddStar makes it 5.
        /// Against the gift's price of 3, the bar fills 3 slots and unlocks. In the first row the
        /// balance goes from 0 to 1 and only 1 of 3 slots fills.
        /// </summary>
        [Theory]
        [InlineData(Currency.Stars, 1, 1, false)]
        [InlineData(Currency.Iap, 3, 3, true)]
        [InlineData(Currency.Stars, 5, 3, true)]
        public void StarsBarFillsOneStarPerUnitUpToThePrice(Currency currency, int owned, int filled, bool unlocked)
        {
            StarsBar bar = null;
            Test test = null;
            MenuLockItem gift = null, other = null;
            Start(x =>
            {
                // Starts one below owned because the test adds one unit after the bar is set up.
                Balance(x.Game, currency) = owned - 1;
                test = Obj("Test", null, Vector3.zero).AddComponent<Test>();
                bar = Obj("StarsBar", x.Menu.transform, Vector3.zero).AddComponent<StarsBar>();
                bar.StarObject = Obj("Star slot", null, new Vector3(0, 20, 0));
                // Each slot has a "Filled" child, and lit slots are counted by that name.
                Obj("Filled", bar.StarObject.transform, Vector3.zero);
                bar.Effect = Obj("Effect", x.Menu.transform, Vector3.zero);
                bar.Effect.SetActive(false);
                bar.LockRenderer = new GameObject("Lock", typeof(RectTransform)).AddComponent<Image>();
                bar.Locked = new Sprite("locked", Vector2.one);
                bar.Unlocked = new Sprite("unlocked", Vector2.one);
                gift = Lock("Gift", true, 3, currency);
                other = Lock("Other", true, 5);
            });
            // SetLock runs last for the gift, so the bar shows its price of 3 slots, not the 5 of
            // the other item.
            bar.SetLock(other);
            bar.SetLock(gift);
            Host.Frame();
            if (currency == Currency.Iap)
                test.AddIap();
            else
                test.AddStar();
            Assert.Equal(3, bar.transform.childCount);
            var lit = new List<Transform>(bar.GetComponentsInChildren<Transform>()).FindAll(t => t.name == "Filled");
            Assert.Equal(filled, lit.Count);
            Assert.Equal(unlocked, bar.Effect.activeSelf);
            Assert.Equal(unlocked ? "unlocked" : "locked", bar.LockRenderer.sprite.name);
            // Unlocking also enlarges the lock image to 1.4 times its size.
            Assert.Equal(unlocked ? 1.4f : 1f, bar.LockRenderer.rectTransform.localScale.x, 3);
        }

        // locked items
        [Fact]
        public void BoughtItemStaysUnlockedAfterARestart()
        {
            MenuLockItem gift = null;
            var h = Start(x => { gift = Lock("Gift", true, 3); x.Game.StarsColected = 4; });
            bool? state = null;
            GameObject changed = null;
            gift.onStateChanged += s => state = s;
            h.Events.OnItemLockStateChanged += g => changed = g;
            Assert.True(gift.IsLocked);
            // Passing true deducts the price of 3 from 4 stars. The restart shows both the
            // remaining 1 and the unlock were saved.
            Assert.True(MenuLockItem.CheckIfCurrencyIsEnough(gift.currency, gift.Price, true));
            gift.SetLockState(false);
            Assert.False(state);
            Assert.Same(gift.gameObject, changed);
            Restart();
            // The new Lock call marks the item locked, yet after restart it reads unlocked, so the
            // saved state overrides the value given at creation.
            h = Start(x => gift = Lock("Gift", true, 3));
            Assert.False(gift.IsLocked);
            Assert.Equal(1, h.Game.StarsColected);
        }

        /// <summary>
        /// Hearts 5 minus 3 saves 2, and Stars 4 saves 1. Iap 5 without deduction restarts at 0,
        /// and Iap 2 is not enough, also restarting at 0. So a balance assigned directly is saved
        /// only once a deduction happens.
        /// </summary>
        [Theory]
        [InlineData(Currency.Hearts, 5, true, true, 2)]
        [InlineData(Currency.Stars, 4, true, true, 1)]
        [InlineData(Currency.Iap, 5, false, true, 0)]
        [InlineData(Currency.Iap, 2, true, false, 0)]
        public void CurrencyCheckDeductsAndSavesOnlyWhenAskedAndEnough(Currency currency, int balance, bool subtract, bool enough, int saved)
        {
            var h = Start();
            Balance(h.Game, currency) = balance;
            Assert.Equal(enough, MenuLockItem.CheckIfCurrencyIsEnough(currency, 3, subtract));
            Assert.Equal(subtract && enough ? balance - 3 : balance, Balance(h.Game, currency));
            Restart();
            Assert.Equal(saved, Balance(Start().Game, currency));
        }

        [Fact]
        public void LockStateSetByNameChangesTheRegisteredItemOfThatName()
        {
            MenuLockItem gift = null;
            var h = Start(x => gift = Lock("Gift", true, 3));
            var said = new List<string>();
            gift.onStateChanged += s => said.Add("state " + s);
            h.Events.OnItemLockStateChanged += g => said.Add("event " + g.name);
            // A name with no registered item changes nothing. The matching name raises the item's
            // state event first and then the global event, and the unlock persists.
            MenuLockItem.SetLockState(new GameObject("Nothing"), false);
            MenuLockItem.SetLockState(new GameObject("Gift"), false);
            Assert.Equal(new[] { "state False", "event Gift" }, said);
            Restart();
            Start(x => gift = Lock("Gift", true, 3));
            Assert.False(gift.IsLocked);
        }

        [Fact]
        public void ResetToDefaultRestoresEveryItemsSceneStateAndSavesIt()
        {
            MenuLockItem gift = null;
            var h = Start(x => gift = Lock("Gift", true, 3));
            // The gift is unlocked and Mom's item locked, and both survive the restart.
            // ResetToDefault on the gift alone restores both items to their scene defaults, and
            // that reset is saved as well.
            gift.SetLockState(false);
            h.Mom.GetComponent<MenuLockItem>().SetLockState(true);
            Restart();
            h = Start(x => gift = Lock("Gift", true, 3));
            var mom = h.Mom.GetComponent<MenuLockItem>();
            Assert.Equal((false, true), (gift.IsLocked, mom.IsLocked));
            gift.ResetToDefault();
            Assert.Equal((true, false), (gift.IsLocked, mom.IsLocked));
            Restart();
            h = Start(x => gift = Lock("Gift", true, 3));
            Assert.Equal((true, false), (gift.IsLocked, h.Mom.GetComponent<MenuLockItem>().IsLocked));
        }

        // sounds
        [Fact]
        public void PlayByNameSoundsThatClipAtThatVolumeAndOtherNamesNothing()
        {
            var h = Start();
            // Clearing the reports drops start-up sound lines, so only this test's plays remain.
            Reports.Clear();
            // "eat" plays at 0.3 and returns a controller. The unknown name and the capitalised
            // "Eat" call return null and log nothing.
            Assert.NotNull(h.Sounds.Play(Fx, "eat", 0.3f));
            Assert.Null(h.Sounds.Play(Fx, "no sound"));
            Assert.Null(h.Sounds.Play(Fx, "Eat", 1, false, false, true, 0, null, false));
            Host.Frame();
            Assert.Equal(new[] { "sound play eat 0.3" }, Reports);
        }

        [Fact]
        public void InitGivesAKeptControllerUnderItsParentThatPlaysAndStops()
        {
            var h = Start();
            Reports.Clear();
            // Init with a parent puts the controller under that transform, and without one it goes
            // under the sound manager. Nothing plays until Play is called.
            var loop = h.Sounds.Init(Fx, "light on", 0.5f, true, h.Lamp.transform);
            var once = h.Sounds.Init(Fx, "eat");
            var none = h.Sounds.Init(Fx, "no sound");
            Assert.Same(h.Lamp.transform, loop.transform.parent);
            Assert.Same(h.Sounds.transform, once.transform.parent);
            Assert.Empty(Sounds());
            loop.Play();
            once.Play();
            none.Play();
            Host.Run(1);
            Assert.True(loop.IsPlaying);
            // After a second the looping controller still plays, while the one-shot has stopped
            // without being destroyed. The controller for an unknown name takes Play and Stop
            // without logging anything.
            Assert.False(once.IsPlaying || once == null);
            loop.Stop();
            none.Stop();
            Assert.Equal(new[] { "sound play light on 0.5", "sound play eat 1", "sound stop light on" }, Sounds());
        }

        [Fact]
        public void ReactivateSoundRestartsChildSoundsWhenTurnedBackOn()
        {
            GameObject room = null;
            // ReactivateSound on the room stops the radio beneath it when the room is deactivated
            // and plays it again when the room is reactivated, each step logged.
            var h = Start(x => (room = Obj("Room", null, Vector3.zero)).AddComponent<ReactivateSound>());
            var radio = h.Sounds.Init(Fx, "light on", 1, true, Obj("Radio", room.transform, Vector3.zero).transform);
            radio.Play();
            room.SetActive(false);
            Assert.False(radio.IsPlaying);
            room.SetActive(true);
            Assert.True(radio.IsPlaying);
            Assert.Equal(new[] { "sound play light on 1", "sound stop light on", "sound play light on 1" }, Sounds());
        }

        [Fact]
        public void SoundOnRecievedPlaysWhenItsContainerReceives()
        {
            PickController cube = null;
            Container box = null;
            Start(x =>
            {
                box = Zone("Box", null, new Vector3(3, 1, 0), Vector2.one, TagName.Box);
                // The box's clip is looked up by the name "Put on Hat". It plays only after the
                // cube is released and reparented into the box, not while the cube is held over
                // it.
                box.gameObject.AddComponent<SoundOnRecieved>().sound = x.Sounds.GetClip(Fx, "Put on Hat");
                cube = Item("Cube", new Vector3(-1, FloorY + 0.25f, 0), new Vector2(0.5f, 0.5f), TagName.Box);
            });
            Vector2 from = cube.transform.position;
            Press(from);
            MoveTo(from, box.transform.position);
            Assert.False(Played("Put on Hat"));
            Release();
            Assert.Same(box.transform, cube.transform.parent);
            Assert.True(Played("Put on Hat"));
        }
    }
}
