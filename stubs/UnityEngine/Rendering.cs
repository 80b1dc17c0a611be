// Stand-in for the Unity engine (no drawing): renderers, sprites, particles, animator, camera and visibility, UI Image.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Vector2 size; // world units

        // Stand-in constructor for blank placeholder art of a given size in world units.
        public Sprite(string name, Vector2 size) { this.name = name; this.size = size; }

        /// <summary>
        /// The box is always centred on the origin, whatever the sprite's pivot. In Unity, sprite
        /// bounds follow the pivot set on the sprite.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, size);
        /// <summary>
        /// Fixed at 100 in this stub. In Unity, this value comes from the sprite's own settings.
        /// </summary>
        public float pixelsPerUnit => 100f;
    }

    public class Renderer : Component
    {
        bool m_Enabled = true;
        string m_layerName = "Default";
        public int sortingOrder;
        [NonSerialized] internal bool m_visible;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isVisible => m_visible;

        public string sortingLayerName { get => m_layerName; set => m_layerName = value ?? "Default"; }
        public int sortingLayerID { get => SortingLayerId(m_layerName); set => m_layerName = SortingLayerName(value); }

        // Stand-in sorting layers: "Default" is 0; other names get ids in the order they are first used.
        static readonly List<string> sortingLayers = new List<string> { "Default" };
        static int SortingLayerId(string name)
        {
            int i = sortingLayers.IndexOf(name);
            if (i < 0) { sortingLayers.Add(name); i = sortingLayers.Count - 1; }
            return i;
        }
        static string SortingLayerName(int id) => id >= 0 && id < sortingLayers.Count ? sortingLayers[id] : "Default";

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        // The box (centre c, size s, in local units) through the transform, as a world axis-aligned box.
        internal static Bounds WorldBox(Transform t, Vector2 c, Vector2 s)
        {
            float hx = s.x / 2, hy = s.y / 2;
            return Bounds.FromPoints(new[] {
                t.TransformPoint(new Vector3(c.x - hx, c.y - hy)), t.TransformPoint(new Vector3(c.x + hx, c.y - hy)),
                t.TransformPoint(new Vector3(c.x - hx, c.y + hy)), t.TransformPoint(new Vector3(c.x + hx, c.y + hy)) });
        }

        internal static bool Overlap2D(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;

        // Each frame: renderers entering / leaving Camera.main's view tell their GameObject's scripts.
        internal static void UpdateVisibility()
        {
            var cam = Camera.main;
            Bounds view = cam != null ? cam.ViewBounds : default;
            foreach (var r in Engine.renderers.ToArray())
            {
                if (r.destroyed) continue;
                bool active = r.go.activeInHierarchy;
                bool visible = active && r.m_Enabled && cam != null && Overlap2D(r.bounds, view);
                if (visible == r.m_visible) continue;
                r.m_visible = visible;
                if (!active) continue;
                foreach (var c in r.go.comps.ToArray())
                    if (c is MonoBehaviour b && b.awakened && !b.destroyed)
                        Engine.Send(b, visible ? Engine.Msg.OnBecameVisible : Engine.Msg.OnBecameInvisible);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;

        // Sprite size through the transform (centred pivot).
        public override Bounds bounds => sprite == null ? base.bounds : WorldBox(transform, Vector2.zero, sprite.size);
    }

    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool playOnAwake; // stand-in default: still until played (Unity's default is true)
        public float startLifetime = 5f;
        public Color startColor = Color.white;
        public float duration = 5f;
        public bool loop = true;
        [NonSerialized] bool playing;

        public bool isPlaying => playing;
        public bool isStopped => !playing;

        public void Play() => Play(true);
        public void Play(bool withChildren) => Each(withChildren, p => p.playing = true);
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Each(withChildren, p => p.playing = false);
        /// <summary>
        /// Clear does nothing in this stub. Unity removes the system's live particles.
        /// </summary>
        public void Clear() { }
        public void Clear(bool withChildren) { }

        void Each(bool withChildren, Action<ParticleSystem> act)
        {
            if (!withChildren) { act(this); return; }
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) act(p);
        }

        internal override void Activate(bool on)
        {
            if (on && playOnAwake) playing = true;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        public float length { get; }
        public float normalizedTime { get; }
        internal AnimatorStateInfo(string state, float length, float normalizedTime) { this.state = state; this.length = length; this.normalizedTime = normalizedTime; }
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] string state;
        [NonSerialized] double stateStart;
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] Dictionary<string, float> lengths = new Dictionary<string, float>();
        public float speed = 1f;

        // Stand-in: the state last played (null before any Play / CrossFade).
        public string CurrentState => state;

        // Stand-in: the length in seconds reported for a state (default 1).
        public void SetStateLength(string stateName, float length) => lengths[stateName] = length;

        public void Play(string stateName) { state = stateName; stateStart = Time.now; }
        public void Play(string stateName, int layer) => Play(stateName);
        /// <summary>
        /// The layer and normalizedTime arguments are ignored, so the state always starts from time
        /// zero. Unity starts it at the given point.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => Play(stateName);
        /// <summary>
        /// The switch happens at once, with no blend. Unity fades between the states over
        /// transitionDuration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float transitionDuration, int layer) => Play(stateName);

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        /// <summary>
        /// A trigger stays set until ResetTrigger is called. In Unity, a transition that consumes a
        /// trigger also clears it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters.Remove(name);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float len = state != null && lengths.TryGetValue(state, out var l) ? l : 1f;
            return new AnimatorStateInfo(state, len, len > 0 ? (float)(Time.now - stateStart) / len : 0f);
        }

        internal override void AfterClone(Component original) => lengths = new Dictionary<string, float>(((Animator)original).lengths);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;
        public bool orthographic = true;

        // The first active, enabled camera created.
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.cameras)
                    if (!c.destroyed && c.enabled && c.go.activeInHierarchy) return c;
                return null;
            }
        }

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        internal Bounds ViewBounds => new Bounds(transform.position, new Vector3(2 * orthographicSize * aspect, 2 * orthographicSize, 0));

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                               c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p) => WorldToScreen(this, p);
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
        public Vector3 WorldToViewportPoint(Vector3 p) => ScreenToViewportPoint(WorldToScreenPoint(p));
        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(ViewportToScreenPoint(p));

        // With no camera the default view (size 5, 16:9, at the origin) is used.
        internal static Vector3 WorldToScreen(Camera cam, Vector3 p)
        {
            Vector3 c = cam != null ? cam.transform.position : new Vector3(0, 0, -10);
            float size = cam != null ? cam.orthographicSize : 5f, aspect = cam != null ? cam.aspect : 16f / 9f;
            return new Vector3((0.5f + (p.x - c.x) / (2 * size * aspect)) * Screen.width,
                               (0.5f + (p.y - c.y) / (2 * size)) * Screen.height, p.z - c.z);
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))] // adding an Image turns the Transform into a RectTransform
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1f;

        public RectTransform rectTransform => transform as RectTransform;
    }
}
