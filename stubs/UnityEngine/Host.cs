// Stand-in for the Unity engine (no drawing): the host API that runs frames, and the engine's bookkeeping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host side of the stand-in: build a scene, run frames with a fixed step, drive the pointer
    /// and keys, name layers, and hear the log / sound / quit reports.
    /// A frame: Time.time += FrameStep; Start of components not yet started; falling bodies
    /// (landing -> OnCollisionEnter2D); Update; coroutines due (null / WaitForSeconds / a nested one);
    /// Invoke / InvokeRepeating due; visibility (OnBecameVisible / OnBecameInvisible); WaitForEndOfFrame
    /// coroutines; deferred Destroys; then the pointer and key edges are cleared.
    /// The engine state is static: run one scene at a time (no parallel tests).
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Every frame advances time by this same step, whereas Unity's Time.deltaTime changes from
        /// frame to frame.
        /// </summary>
        public static float FrameStep = 0.02f;            // Time.deltaTime of every frame
        /// <summary>
        /// With null, PlayerPrefs here lives only in memory and is lost on Reset, unlike Unity,
        /// which keeps PlayerPrefs on disk between runs.
        /// </summary>
        public static string PrefsPath;                   // file PlayerPrefs.Save writes and Reset reads; null = memory only
        public static event Action<string> Report;        // log lines, "sound play NAME VOLUME", "sound stop NAME", "quit"
        public static bool QuitRequested;                 // set by Application.Quit
        public static int GizmoCalls;                     // Gizmos.Draw* calls since Reset

        internal static bool HasListeners => Report != null;
        internal static void Emit(string line) => Report?.Invoke(line);

        // Drops every object at once (no messages), clears time, input, coroutines, invokes, layer names,
        // gizmo count and QuitRequested, reseeds Random with 0 and reloads PlayerPrefs from PrefsPath.
        public static void Reset()
        {
            foreach (var g in Engine.objects) g.destroyed = true;
            foreach (var c in Engine.components) c.destroyed = true;
            Engine.objects.Clear(); Engine.components.Clear(); Engine.behaviours.Clear();
            Engine.renderers.Clear(); Engine.colliders.Clear(); Engine.bodies.Clear(); Engine.cameras.Clear();
            Engine.loading = 0;
            Engine.destroyQueue.Clear(); Engine.coroutines.Clear(); Engine.invokes.Clear();
            Engine.frame = 0; Engine.inFrame = false; Engine.endPhase = false;
            Time.now = 0;
            Input.Clear();
            Engine.layerNames.Clear();
            Engine.layerNames[0] = "Default";
            QuitRequested = false;
            GizmoCalls = 0;
            // Random therefore repeats the same sequence after each Reset, unlike Unity, whose
            // starting seed differs from run to run.
            Random.rng = new System.Random(0);
            PlayerPrefs.Load();
        }

        // Runs build with Awake/OnEnable held back, then Awake of everything made in it that is active,
        // then OnEnable of those (Start follows in the next frame).
        public static void Scene(Action build)
        {
            Engine.loading++;
            try { build(); }
            finally { Engine.loading--; }
            if (Engine.loading > 0) return;
            // Awake and then OnEnable go strictly in creation order here, while Unity sets no
            // order among objects unless a script execution order is given.
            var all = Engine.components.ToArray(); // creation order; objects already awake are left as they are
            foreach (var c in all) Engine.Wake(c);
            foreach (var c in all) Engine.Sync(c);
        }

        public static void Frame() => Engine.Frame();

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Engine.Frame();
        }

        // Frames until Time.time has advanced by seconds (at least one frame).
        public static void Run(float seconds)
        {
            double end = Time.now + seconds - 1e-6;
            do Engine.Frame(); while (Time.now < end);
        }

        // The pointer goes over a world point: Input.mousePosition is Camera.main's screen point of it.
        public static void PointerMove(Vector2 world)
        {
            Vector3 p = Camera.WorldToScreen(Camera.main, world);
            Input.mousePosition = new Vector3(p.x, p.y, 0);
        }

        // Press button 0 there: GetMouseButtonDown(0) during the next frame, GetMouseButton(0) until PointerUp.
        public static void PointerDown(Vector2 world)
        {
            PointerMove(world);
            Input.buttonHeld = true;
            Input.buttonDown = true;
        }

        public static void PointerUp()
        {
            Input.buttonHeld = false;
            Input.buttonUp = true;
        }

        public static void PressKey(KeyCode key) => Input.keysDown.Add(key);

        public static void SetLayerName(int layer, string name) => Engine.layerNames[layer] = name;

        /// <summary>
        /// OnDrawGizmos runs only when the host calls this, not on each scene view repaint as in
        /// the Unity editor.
        /// </summary>
        public static void DrawGizmos()
        {
            foreach (var b in Engine.behaviours.ToArray())
                if (!b.destroyed && b.awakened && b.enabled && b.go.activeInHierarchy) Engine.Send(b, Engine.Msg.OnDrawGizmos);
        }

        public static void Seed(int seed) => Random.rng = new System.Random(seed);
    }

    /// <summary>Registry of live objects, the message calls, coroutines, invokes and the frame loop.</summary>
    internal static class Engine
    {
        internal static int frame, loading;
        internal static bool inFrame, endPhase;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Renderer> renderers = new List<Renderer>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly Dictionary<int, string> layerNames = new Dictionary<int, string> { [0] = "Default" };
        const double Eps = 1e-5;

        internal sealed class InvokeEntry
        {
            public MonoBehaviour owner; public string name; public double due; public float rate;
        }

        // ---- registry ----
        internal static void Register(Component c)
        {
            components.Add(c);
            if (c is MonoBehaviour b) behaviours.Add(b);
            else if (c is Renderer r) renderers.Add(r);
            else if (c is Collider2D col) colliders.Add(col);
            else if (c is Rigidbody2D rb) bodies.Add(rb);
            else if (c is Camera cam) cameras.Add(cam);
        }

        internal static void Unregister(Component c)
        {
            components.Remove(c);
            if (c is MonoBehaviour b) behaviours.Remove(b);
            else if (c is Renderer r) renderers.Remove(r);
            else if (c is Collider2D col) colliders.Remove(col);
            else if (c is Rigidbody2D rb) bodies.Remove(rb);
            else if (c is Camera cam) cameras.Remove(cam);
        }

        // ---- messages (method lookup cached per type) ----
        internal enum Msg { Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnBecameVisible, OnBecameInvisible, OnCollisionEnter2D, OnDrawGizmos }
        static readonly Dictionary<Type, MethodInfo[]> msgCache = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var mi)) return mi;
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; mi == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(F))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) { mi = m; if (m.GetParameters().Length == 0) break; }
            return methodCache[(type, name)] = mi;
        }

        /// <summary>
        /// Only the messages listed in Msg are ever sent: FixedUpdate, LateUpdate, trigger
        /// callbacks and collision callbacks other than OnCollisionEnter2D never run in this stub,
        /// unlike Unity.
        /// </summary>
        internal static void Send(MonoBehaviour b, Msg msg, object arg = null)
        {
            var type = b.GetType();
            if (!msgCache.TryGetValue(type, out var table))
            {
                table = new MethodInfo[Enum.GetValues(typeof(Msg)).Length];
                foreach (Msg m in Enum.GetValues(typeof(Msg))) table[(int)m] = FindMethod(type, m.ToString());
                msgCache[type] = table;
            }
            var mi = table[(int)msg];
            if (mi != null) Call(b, mi, arg);
        }

        internal static void Call(MonoBehaviour b, MethodInfo mi, object arg)
        {
            try
            {
                var result = mi.Invoke(b, mi.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator e && !b.destroyed) b.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
        }

        // ---- life cycle ----
        internal static void Wake(Component c)
        {
            if (c is MonoBehaviour b && !b.awakened && !b.destroyed && b.go.activeInHierarchy)
            {
                b.awakened = true;
                Send(b, Msg.Awake);
            }
        }

        // Brings OnEnable/OnDisable (or an engine component's Activate) in line with its state.
        internal static void Sync(Component c)
        {
            if (c.destroyed) return;
            bool active = c.go.activeInHierarchy;
            bool on = active && (!(c is Behaviour bh) || bh.enabled);
            if (c is MonoBehaviour b)
            {
                on &= b.awakened;
                if (on && !b.enableSent) { b.enableSent = true; Send(b, Msg.OnEnable); }
                else if (!on && b.enableSent) { b.enableSent = false; Send(b, Msg.OnDisable); }
                if (!active) StopCoroutines(b, x => true);
            }
            else if (on != c.isOn) { c.isOn = on; c.Activate(on); }
        }

        // After an activation or reparenting: wake and sync every component below root.
        internal static void SyncTree(GameObject root)
        {
            if (loading > 0 || root.destroyed) return;
            foreach (var c in root.comps.ToArray()) { Wake(c); Sync(c); }
            foreach (var ch in root.transform.children.ToArray()) SyncTree(ch.go);
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            destroyQueue.Add((obj, Time.now + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                var all = new List<GameObject>();
                Collect(g, all);
                foreach (var o in all) foreach (var c in o.comps.ToArray()) Disable(c);
                foreach (var o in all) foreach (var c in o.comps.ToArray()) if (c is MonoBehaviour b && b.awakened) Send(b, Msg.OnDestroy);
                g.transform.m_parent?.children.Remove(g.transform);
                foreach (var o in all)
                {
                    foreach (var c in o.comps) { Forget(c); c.destroyed = true; Unregister(c); }
                    o.destroyed = true;
                    objects.Remove(o);
                }
            }
            else if (obj is Transform) Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject");
            else if (obj is Component c)
            {
                Disable(c);
                if (c is MonoBehaviour b && b.awakened) Send(b, Msg.OnDestroy);
                Forget(c);
                c.destroyed = true;
                c.go.comps.Remove(c);
                Unregister(c);
            }
            else obj.destroyed = true;
        }

        static void Collect(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var ch in g.transform.children) Collect(ch.go, all);
        }

        static void Disable(Component c)
        {
            if (c is MonoBehaviour b) { if (b.enableSent) { b.enableSent = false; Send(b, Msg.OnDisable); } }
            else if (c.isOn) { c.isOn = false; c.Activate(false); }
        }

        static void Forget(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            StopCoroutines(b, x => true);
            invokes.RemoveAll(i => i.owner == (object)b);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.destroyed || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var co in coroutines.ToArray())
                if (co.owner == (object)owner && match(co)) { co.done = true; coroutines.Remove(co); }
        }

        static void Step(Coroutine co)
        {
            if (co.done) return;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex); more = false; }
            if (co.done) return; // stopped from inside
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                foreach (var w in coroutines.ToArray()) // a coroutine waiting on this one goes on at once
                    if (!w.done && w.wait == Coroutine.Wait.Routine && w.waitFor == co) Step(w);
                return;
            }
            co.waitFor = null;
            switch (co.routine.Current)
            {
                case WaitForSeconds w:
                    co.wait = Coroutine.Wait.Seconds; co.timeDue = Time.now + w.seconds; co.frameDue = frame + 1; break;
                case WaitForEndOfFrame _:
                    co.wait = Coroutine.Wait.EndOfFrame; co.frameDue = inFrame && !endPhase ? frame : frame + 1; break;
                case Coroutine inner:
                    co.wait = Coroutine.Wait.Routine; co.waitFor = inner; break;
                case IEnumerator nested:
                    co.wait = Coroutine.Wait.Routine; co.waitFor = co.owner.StartCoroutine(nested);
                    if (co.waitFor == null) { co.wait = Coroutine.Wait.Frame; co.frameDue = frame + 1; }
                    break;
                default:
                    co.wait = Coroutine.Wait.Frame; co.frameDue = frame + 1; break;
            }
        }

        static bool Due(Coroutine co)
        {
            switch (co.wait)
            {
                case Coroutine.Wait.Frame: return frame >= co.frameDue;
                case Coroutine.Wait.Seconds: return frame >= co.frameDue && Time.now + Eps >= co.timeDue;
                case Coroutine.Wait.Routine: return co.waitFor.done;
                default: return false;
            }
        }

        // ---- invokes ----
        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            if (FindMethod(owner.GetType(), name) == null) { Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called."); return; }
            invokes.Add(new InvokeEntry { owner = owner, name = name, due = Time.now + time, rate = rate });
        }

        // ---- the frame ----
        internal static void Frame()
        {
            inFrame = true; endPhase = false;
            try
            {
                frame++;
                Time.now += Host.FrameStep;

                foreach (var b in behaviours.ToArray())
                    if (!b.destroyed && b.awakened && !b.started && b.enabled && b.go.activeInHierarchy)
                    { b.started = true; Send(b, Msg.Start); }

                // Bodies move once per frame using the frame's step, unlike Unity, which runs
                // physics on its own fixed timestep, zero or more times per frame.
                Physics2D.StepBodies();

                foreach (var b in behaviours.ToArray())
                    if (!b.destroyed && b.started && b.enabled && b.go.activeInHierarchy) Send(b, Msg.Update);

                foreach (var co in coroutines.ToArray())
                    if (!co.done && Due(co)) Step(co);

                foreach (var inv in invokes.ToArray())
                {
                    if (!invokes.Contains(inv) || Time.now + Eps < inv.due || !inv.owner.go.activeInHierarchy) continue;
                    if (inv.rate >= 0) inv.due += Math.Max(inv.rate, Host.FrameStep);
                    else invokes.Remove(inv);
                    Call(inv.owner, FindMethod(inv.owner.GetType(), inv.name), null);
                }

                Renderer.UpdateVisibility();

                endPhase = true;
                foreach (var co in coroutines.ToArray())
                    if (!co.done && co.wait == Coroutine.Wait.EndOfFrame && frame >= co.frameDue) Step(co);

                // Pending Destroys are carried out after the end-of-frame coroutines, so those
                // coroutines still see the objects, while Unity destroys after the Update loop and
                // before rendering, that is before WaitForEndOfFrame resumes.
                foreach (var d in destroyQueue.ToArray())
                    if (Time.now + Eps >= d.due) { destroyQueue.Remove(d); DestroyNow(d.obj); }
            }
            finally
            {
                inFrame = false;
                Input.EndFrame();
            }
        }
    }

#pragma warning disable SYSLIB0050 // [NonSerialized] / [Serializable] flags decide what a clone copies, as in Unity
    /// <summary>Instantiate: copies a GameObject hierarchy and points references inside it at the copies.</summary>
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static T Clone<T>(T original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject root = original as GameObject ?? (original as Component)?.gameObject;
            if (root == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copyRoot = Shell(root, map);
            copyRoot.name = root.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component src)
                {
                    CopyFields(src, pair.Value, src.GetType(), map);
                    ((Component)pair.Value).AfterClone(src);
                }

            var t = copyRoot.transform;
            Transform o = root.transform;
            if (parent != null)
            {
                t.m_parent = parent;
                parent.children.Add(t);
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
                else if (worldStays) { t.position = o.position; t.rotation = o.rotation; }
            }
            else
            {
                t.position = pos ?? o.position;
                t.rotation = rot ?? o.rotation;
            }
            Engine.SyncTree(copyRoot);
            return original is GameObject ? (T)(Object)copyRoot : (T)map[original];
        }

        // New objects and blank components mirroring the original hierarchy (no life cycle yet).
        static GameObject Shell(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, false) { layer = src.layer, m_active = src.m_active };
            map[src] = g;
            foreach (var c in src.comps)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = copy;
                g.Attach(copy);
            }
            foreach (var ch in src.transform.children)
            {
                var cg = Shell(ch.go, map);
                cg.transform.m_parent = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        // As Unity's serializer does for a new component: null serialized fields (public or
        // [SerializeField]) of array, List<> or [Serializable] class type get an empty value.
        internal static void FillSerialized(object obj, int depth = 0)
        {
            // Nested serializable classes are filled eight levels deep here, while Unity's
            // serializer goes to a depth limit of ten.
            if (depth > 7) return;
            foreach (var f in Fields(obj.GetType()))
            {
                Type ft = f.FieldType;
                if (f.DeclaringType.Assembly == engine || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                    || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.GetValue(obj) != null) continue;
                object v = null;
                if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                else if (ft.IsClass && !ft.IsAbstract && (ft.Attributes & TypeAttributes.Serializable) != 0
                         && ft.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(ft)
                         && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    v = Activator.CreateInstance(ft);
                    FillSerialized(v, depth + 1);
                }
                if (v != null) f.SetValue(obj, v);
            }
        }

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(F))
                {
                    // For types outside the engine assembly this list also keeps private fields
                    // without SerializeField and [NonSerialized] fields, so a clone copies them
                    // too, unlike Unity's Instantiate, which copies only serialized fields and
                    // leaves the others at their initial values.
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsInitOnly) continue;
                    if (f.DeclaringType.Assembly == engine && (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    list.Add(f);
                }
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            foreach (var f in Fields(type))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.GetValue(dst), map));
        }

        // Objects inside the copy map to their copies; arrays, lists and [Serializable] classes are copied;
        // other plain reference types keep the copy's own (constructor) value, as Unity does not copy them.
        static object CopyValue(object v, object own, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (t.IsValueType)
            {
                if (t.Assembly != engine) CopyFields(v, v, t, map); // v is a fresh box
                return v;
            }
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var arr = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = arr;
                for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), null, map), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                map[v] = list;
                foreach (var item in (IList)v) list.Add(CopyValue(item, null, map));
                return list;
            }
            if ((t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t))
            {
                object inst;
                try { inst = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { inst = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
                map[v] = inst;
                CopyFields(v, inst, t, map);
                return inst;
            }
            return own ?? v;
        }
    }
}
#pragma warning restore SYSLIB0050
