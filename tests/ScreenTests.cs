/*
 * Tests for the hearts menu, the Escape key and the notification popup. Each one starts a House
 * through the World base class, optionally with a setup callback. Time moves only through Host.Run
 * and Host.Frame, so every timing check depends on simulated seconds. The hearts tests read
 * visibility from the "isVisible" bool of the Animator stored during setup.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zalmera.Example;
using static Zalmera.Example.House;

namespace Zalmera.Tests
{
    public class ScreenTests : World
    {
        /// <summary>
        /// Set inside the setup callback of WithHeartsMenu and null until that helper has run, so
        /// HeartsOpen only works in tests that call it first.
        /// </summary>
        Animator hearts;

        /// <summary>
        /// Before the scene starts, adds a HeartsMenu object with an Animator and a UIHeartsMenu
        /// component, and keeps the Animator for later checks.
        /// </summary>
        House WithHeartsMenu()
        {
            return Start(x =>
            {
                var go = Obj("HeartsMenu", null, Vector3.zero);
                hearts = go.AddComponent<Animator>();
                go.AddComponent<UIHeartsMenu>();
            });
        }

        bool HeartsOpen => hearts.GetBool("isVisible");

        /// <summary>
        /// Advances one frame after the key press so the key has been handled before the caller
        /// asserts.
        /// </summary>
        static void Escape()
        {
            Host.PressKey(KeyCode.Escape);
            Host.Frame();
        }

        // hearts menu
        [Fact]
        public void HeartsMenuOpensOnRequestAndClosesThreeSecondsLater()
        {
            var h = WithHeartsMenu();
            h.Events.OnShowHeartsMenu();
            Assert.True(HeartsOpen);
            // The checks at 2.9 s (still open) and 3.1 s (closed) bracket the three-second
            // auto-close.
            Host.Run(2.9f);
            Assert.True(HeartsOpen);
            Host.Run(0.2f);
            Assert.False(HeartsOpen);
        }

        [Fact]
        public void GiftBoxClickTogglesTheHeartsMenuAndAClosedOneStaysClosed()
        {
            var h = WithHeartsMenu();
            h.Events.OnClickGiftBox();
            Assert.True(HeartsOpen);
            Host.Run(1);
            h.Events.OnClickGiftBox();
            Assert.False(HeartsOpen);
            // The menu was clicked shut at 1 s. Running 3 more seconds, past the original close
            // time, must leave it closed.
            Host.Run(3);
            Assert.False(HeartsOpen);
            // Showing the menu and clicking straight away closes it. It stays closed 3.5 s later.
            // A new click then opens it, and it closes on its own within 3.1 s.
            h.Events.OnShowHeartsMenu();
            h.Events.OnClickGiftBox();
            Host.Run(3.5f);
            Assert.False(HeartsOpen);
            h.Events.OnClickGiftBox();
            Assert.True(HeartsOpen);
            Host.Run(3.1f);
            Assert.False(HeartsOpen);
        }

        [Fact]
        public void HeartsMenuIsScaledToZeroOnTheMainMenuOnly()
        {
            var h = WithHeartsMenu();
            // On the main menu the Animator's transform is scaled to zero, and returning to the
            // house scene restores unit scale.
            h.Screens.GoToScene(Scene.Type.MainMenu);
            Assert.Equal(Vector3.zero, hearts.transform.localScale);
            h.Screens.GoToScene(Scene.Type.House);
            Assert.Equal(Vector3.one, hearts.transform.localScale);
        }

        // back key
        [Fact]
        public void EscapeInASceneGoesToTheMainMenuAndInTheMenuQuits()
        {
            var h = Start();
            var loaded = new List<Scene.Type>();
            // Each OnLoadScene call appends its scene type, so the list records scene loads in
            // order.
            h.Events.OnLoadScene += loaded.Add;
            // The first Escape from the starting scene loads the main menu and sets inMenu without
            // quitting. The second Escape, from the menu, requests a quit.
            Escape();
            Assert.Equal(new[] { Scene.Type.MainMenu }, loaded);
            Assert.True(h.Screens.inMenu);
            Assert.False(Host.QuitRequested);
            Escape();
            Assert.True(Host.QuitRequested);
        }

        [Theory]
        [InlineData(Scene.Type.MainMenu)]
        [InlineData(Scene.Type.House)]
        public void EscapeFirstClosesAnOpenCrossPromo(Scene.Type scene)
        {
            // Setting currentScene during setup makes the theory run once from the menu and once
            // from the house.
            var h = Start(x => x.Screens.currentScene = scene);
            var loaded = new List<Scene.Type>();
            h.Events.OnLoadScene += loaded.Add;
            h.CrossPromo.SetActive(true);
            Escape();
            Assert.False(h.CrossPromo.activeSelf);
            Assert.Empty(loaded);
            Assert.False(Host.QuitRequested);
            // The Escape is used up by closing the promo: nothing loads and nothing quits. inMenu
            // is true only when the run started on the main menu.
            Assert.Equal(scene == Scene.Type.MainMenu, h.Screens.inMenu);
        }

        [Fact]
        public void EscapeWithoutAScreenManagerQuits()
        {
            // Destroying the screen manager's object during setup leaves no manager, and Escape
            // then goes straight to quit.
            Start(x => Object.DestroyImmediate(x.Screens.gameObject));
            Escape();
            Assert.True(Host.QuitRequested);
        }

        // notification
        [Fact]
        public void NotificationSlidesInAndOutOverHalfASecond()
        {
            NotificationPopup popup = null;
            Start(x =>
            {
                // The RectTransform is requested at creation so the casts below succeed. The popup
                // starts at y 100.
                popup = new GameObject("Notification", typeof(RectTransform)).AddComponent<NotificationPopup>();
                ((RectTransform)popup.transform).anchoredPosition = new Vector2(0, 100);
            });
            var rect = (RectTransform)popup.transform;
            popup.Show();
            Host.Run(0.25f);
            // After 0.25 s of the half-second slide, y lies between 44 and 51, near the midpoint
            // of 100 and -5.
            Assert.InRange(rect.anchoredPosition.y, 44f, 51f);
            Host.Run(0.25f);
            Assert.Equal(new Vector2(0, -5), rect.anchoredPosition);
            // Hiding slides the popup from its shown position (0, -5) back to its starting (0,
            // 100) over the same half second.
            popup.Hide();
            Host.Run(0.25f);
            Assert.InRange(rect.anchoredPosition.y, 44f, 51f);
            Host.Run(0.25f);
            Assert.Equal(new Vector2(0, 100), rect.anchoredPosition);
        }
    }
}
