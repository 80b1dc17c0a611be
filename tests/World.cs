using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Zalmera.Example;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Zalmera.Tests
{
    /// <summary>
    /// Base of every test: a fresh engine stand-in (its state is static, so tests run one at a
    /// time) with its own prefs file, the reports it makes, and the pointer moves a player makes.
    /// </summary>
    public abstract class World : IDisposable
    {
        protected readonly List<string> Reports = new List<string>();
        readonly string prefs = Path.Combine(Path.GetTempPath(), "dollhouse-test-" + Guid.NewGuid().ToString("N") + ".prefs");

        protected World()
        {
            Host.PrefsPath = prefs;
            Host.Reset();
            Host.Report += Reports.Add;
        }

        public void Dispose()
        {
            Host.Report -= Reports.Add;
            Host.Reset();
            File.Delete(prefs);
        }

        /// <summary>The house with the test's own props, after its first frames have run.</summary>
        protected House Start(Action<House> extra = null, int frames = 10)
        {
            House house = House.Build(extra);
            Host.Frames(frames);
            return house;
        }

        /// <summary>A restart of the game: everything gone, only what was saved is read back.</summary>
        protected static void Restart()
        {
            Host.Reset();
        }

        protected static void Press(Vector2 at)
        {
            Host.PointerDown(at);
            Host.Frame();
        }

        /// <summary>Moves the held pointer to a point over a few frames.</summary>
        protected static void MoveTo(Vector2 from, Vector2 to, int steps = 5)
        {
            for (int i = 1; i <= steps; i++)
            {
                Host.PointerMove(Vector2.Lerp(from, to, (float)i / steps));
                Host.Frame();
            }
        }

        protected static void Release()
        {
            Host.PointerUp();
            Host.Frame();
        }

        protected static void Drag(Vector2 from, Vector2 to)
        {
            Press(from);
            MoveTo(from, to);
            Release();
        }

        protected static void Click(Vector2 at)
        {
            Press(at);
            Release();
        }

        /// <summary>A clip the house's SoundManager holds from now on.</summary>
        protected static AudioClip Clip(House h, string name)
        {
            var clip = new AudioClip(name, 0.5f);
            h.Sounds.effects.Add(clip);
            return clip;
        }

        /// <summary>Shows the characters menu and drags what sits at a point of it out to another.</summary>
        protected static void FromMenu(House h, Vector2 from, Vector2 to)
        {
            h.Panel.Show();
            Host.Frame();
            Drag(from, to);
        }

        protected bool Played(string clip)
        {
            return Reports.Exists(r => r.StartsWith("sound play " + clip + " "));
        }
    }
}
