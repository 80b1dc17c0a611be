// Stand-in for the Unity engine (no drawing): input, player prefs, logging, application, screen, attributes, UnityEvent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum KeyCode
    {
        /// <summary>
        /// Only a subset of Unity's key codes is defined here.
        /// </summary>
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1, Mouse2,
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        internal static bool buttonHeld, buttonDown, buttonUp;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>
        /// Only button 0 is reported in this stub, so any other button always gives false; Unity
        /// also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
        public static bool GetMouseButton(int button) => button == 0 && buttonHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// In this stub GetKey and GetKeyUp give the same answer as GetKeyDown: true only for keys
        /// in keysDown, which EndFrame clears each frame. In Unity, GetKey stays true while the key
        /// is held, and GetKeyUp is true only in the frame the key is released.
        /// </summary>
        public static bool GetKey(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysDown.Contains(key);

        internal static void EndFrame() { buttonDown = false; buttonUp = false; keysDown.Clear(); }
        internal static void Clear() { EndFrame(); buttonHeld = false; mousePosition = Vector3.zero; }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Emit(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Host.Emit("warning: " + message);
        public static void LogError(object message)
        {
            Host.Emit("error: " + message);
            if (!Host.HasListeners) Console.Error.WriteLine("error: " + message);
        }
        public static void LogException(Exception e) => LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
    }

    public static class Application
    {
        public static void Quit()
        {
            Host.QuitRequested = true;
            Host.Emit("quit");
        }
    }

    public static class SystemInfo
    {
        // A fixed stand-in id: a stable hash of the machine name.
        public static string deviceUniqueIdentifier
        {
            get
            {
                using var sha = System.Security.Cryptography.SHA1.Create();
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes("standin:" + Environment.MachineName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1600 by 900 in this stub, unlike Unity, which reports the
        /// current screen or window size in pixels.
        /// </summary>
        public static int width => 1600;
        public static int height => 900;
    }

    /// <summary>
    /// Keys with int, float or string values. Save() writes them all to Host.PrefsPath, one
    /// "type TAB key TAB value" line each (backslash escapes); Host.Reset() reloads that file.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;

        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetFloat(string key, float value) => values[key] = value;

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value ?? "";

        public static void Save()
        {
            if (Host.PrefsPath == null) return;
            var sb = new StringBuilder();
            foreach (var kv in values)
            {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                string text = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture)
                            : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            File.WriteAllText(Host.PrefsPath, sb.ToString());
        }

        internal static void Load()
        {
            values.Clear();
            if (Host.PrefsPath == null || !File.Exists(Host.PrefsPath)) return;
            foreach (var line in File.ReadAllLines(Host.PrefsPath))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), text = Unescape(parts[2]);
                if (parts[0] == "int") values[key] = int.Parse(text, CultureInfo.InvariantCulture);
                else if (parts[0] == "float") values[key] = float.Parse(text, CultureInfo.InvariantCulture);
                else values[key] = text;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Nothing is drawn in this stub; each call only adds one to Host.GizmoCalls and ignores
        /// its arguments, whereas Unity draws the shape in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) => Host.GizmoCalls++;
        public static void DrawSphere(Vector3 center, float radius) => Host.GizmoCalls++;
        public static void DrawWireSphere(Vector3 center, float radius) => Host.GizmoCalls++;
        public static void DrawCube(Vector3 center, Vector3 size) => Host.GizmoCalls++;
        public static void DrawWireCube(Vector3 center, Vector3 size) => Host.GizmoCalls++;
    }

    // Inspector attributes: plain markers.
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Only two required types are held here; Unity's RequireComponent also has a third field,
        /// m_Type2, and a three-argument constructor.
        /// </summary>
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        /// <summary>
        /// This stub keeps only listeners added at runtime with AddListener; Unity's UnityEvent
        /// also calls persistent listeners set up in the Inspector.
        /// </summary>
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}
