/*
 * Main sets the prefs path and resets Host before House.Build, then feeds each non-empty, non-#
 * input line to Run as whitespace-split words. Run turns a command into Host pointer, key, time or
 * menu calls, then advances SettleFrames frames. The wait, show, help and unknown commands return
 * before that settling step. Bad input on one line prints the usage and the loop goes on. The loop
 * ends on quit, a quit request from the host, or end of input.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Zalmera.Example
{
    /// <summary>
    /// Builds the house and runs it, driving the pointer from commands on standard input, one per
    /// line (see Usage). Host reports (log lines, sounds) are printed as they come, prefixed "  | ".
    /// Saved values go to dollhouse.prefs in the working folder, so a restart keeps them.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Frames advanced after each down, move, up, drag, key or menu command, so its effects
        /// have run before the next command or a show.
        /// </summary>
        const int SettleFrames = 5;
        const string Usage = "commands: down X Y | move X Y | up | drag X1 Y1 X2 Y2 | wait SECONDS | key KEYCODE | menu | show | help | quit";

        public static int Main()
        {
            Host.PrefsPath = Path.Combine(Directory.GetCurrentDirectory(), "dollhouse.prefs");
            // House.Build expects a freshly reset host, so the reset must come first.
            Host.Reset();
            Host.Report += line => Console.WriteLine("  | " + line);
            Console.WriteLine("Dollhouse example. " + Usage);
            Console.WriteLine("View x -8.9..8.9, y -5..5; floor at y " + House.FloorY + "; characters menu at x " + House.MenuX + ". Lines starting with # are comments.");

            House house = House.Build();
            house.Events.OnLoadScene += type => Console.WriteLine("  | scene " + type);
            Host.Frames(10); // the characters go to the menu by themselves

            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                // A null separator splits on any whitespace and RemoveEmptyEntries drops runs of
                // it. The trimmed line is non-empty, so w always has at least one word and w[0] is
                // safe.
                string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    if (!Run(house, w))
                        break;
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
                {
                    // A missing argument such as "down 1" throws IndexOutOfRangeException on w[2].
                    // A bad number throws FormatException, and an unknown key name throws
                    // ArgumentException from Enum.Parse.
                    Console.WriteLine("? " + e.Message + " (" + Usage + ")");
                }
            }
            return 0;
        }

        /// <summary>
        /// Invariant culture makes "1.5" parse the same in every locale; "1,5" is rejected.
        /// </summary>
        static float F(string s) => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);

        /// <summary>Runs one command; false to stop.</summary>
        static bool Run(House house, string[] w)
        {
            switch (w[0].ToLowerInvariant())
            {
                case "down":
                    Host.PointerDown(new Vector2(F(w[1]), F(w[2])));
                    break;
                case "move":
                    Host.PointerMove(new Vector2(F(w[1]), F(w[2])));
                    break;
                case "up":
                    Host.PointerUp();
                    break;
                case "drag":
                    // Each of the 10 moves is a fraction i/10 of the way from a to b. For a (0,0)
                    // and b (2,1), move 3 goes to (0.6, 0.3) and move 10 lands exactly on b. One
                    // frame runs after the press and after every move, so 11 frames pass before
                    // the release.
                    Vector2 a = new Vector2(F(w[1]), F(w[2])), b = new Vector2(F(w[3]), F(w[4]));
                    Host.PointerDown(a);
                    Host.Frame();
                    const int steps = 10;
                    for (int i = 1; i <= steps; i++)
                    {
                        Host.PointerMove(Vector2.Lerp(a, b, i / (float)steps));
                        Host.Frame();
                    }
                    Host.PointerUp();
                    break;
                case "wait":
                    // The host runs for the given seconds; returning here skips the extra settle
                    // frames.
                    Host.Run(F(w[1]));
                    return true;
                case "key":
                    // ignoreCase lets "space" match KeyCode.Space.
                    Host.PressKey(Enum.Parse<KeyCode>(w[1], true));
                    break;
                case "menu":
                    UICharactersPanel.Instance.ShowOrHide();
                    break;
                case "show":
                    Show(house);
                    return true;
                case "help":
                    Console.WriteLine(Usage);
                    Console.WriteLine("  drag presses at X1 Y1, moves to X2 Y2 over 10 frames and releases; every command then runs "
                        + SettleFrames + " frames (" + Host.FrameStep + " s each); menu shows or hides the characters menu.");
                    return true;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("? unknown command '" + w[0] + "' (" + Usage + ")");
                    return true;
            }
            Host.Frames(SettleFrames);
            return true;
        }

        /// <summary>Each character's stance, place, menu state and slots (with their world positions).</summary>
        static void Show(House house)
        {
            Console.WriteLine("  time " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s, characters menu "
                + (house.CharactersLayout.IsVisible ? "shown" : "hidden"));
            foreach (CharController c in house.Characters)
            {
                if (c == null)
                    continue;
                // A character counts as in the menu only while its direct parent is its own
                // menuPosition.
                bool inMenu = c.menuPosition != null && c.transform.parent == c.menuPosition;
                Transform parent = c.transform.parent;
                Console.WriteLine("  " + c.name + ": " + c.CurrentStance + " at " + P(c.transform.position)
                    + (inMenu ? ", in the menu" : ", in the house") + (parent != null && !inMenu ? " on " + parent.name : "")
                    + (c.gameObject.activeInHierarchy ? "" : " (hidden)"));
                var slots = new (string name, CharController.CharContainer slot)[] {
                    ("Hat", c.Hat), ("Hair", c.Hair), ("Glasses", c.Glasess), ("Mouth", c.Mouth), ("Neck", c.Neck),
                    ("LeftHand", c.LeftHand), ("RightHand", c.RightHand), ("Outfit", c.Outfit), ("Accesories", c.Accesories), ("Feet", c.Feet) };
                // Prints the ten slots five to a line, Hat through Neck and then LeftHand through
                // Feet. Slots whose container is null are left out.
                for (int i = 0; i < slots.Length; i += 5)
                    Console.WriteLine("    " + string.Join(", ", slots.Skip(i).Take(5).Where(s => s.slot.container != null)
                        .Select(s => s.name + P(s.slot.container.transform.position) + "=" + Holds(s.slot.container))));
            }
        }

        /// <summary>
        /// Adding 0.0 turns a rounded -0 into +0. For example, -0.004 prints as 0.00, not -0.00.
        /// </summary>
        static string P(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", Math.Round(v.x, 2) + 0.0, Math.Round(v.y, 2) + 0.0);

        static string Holds(Container con)
        {
            // Only direct children carrying a PickController count. A character's Hair zone thus
            // shows "MOM Hair", and an empty zone shows "-".
            var names = con.transform.Cast<Transform>().Where(t => t.GetComponent<PickController>() != null).Select(t => t.name).ToArray();
            return names.Length == 0 ? "-" : string.Join("+", names);
        }
    }
}
