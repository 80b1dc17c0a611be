// Stand-in for the Unity engine (no drawing): Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        string m_name = "";

        public virtual string name { get => m_name; set => m_name = value; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        // As in Unity: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null) return b.destroyed;
            if (b is null) return a.destroyed;
            return false;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other) || (other is null && destroyed);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static void Destroy(Object obj) => Engine.QueueDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.QueueDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        /// <summary>
        /// The body is empty in this stub. In Unity the object is kept alive when a new scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Cloner.Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Cloner.Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);

        // First live component of type T on an active object (creation order).
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var c in Engine.components)
                if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) return t;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var c in Engine.components)
                if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) list.Add(t);
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> comps = new List<Component>();
        [NonSerialized] internal bool m_active = true;
        [NonSerialized] internal Transform m_transform;
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }

        // Stand-in: `new GameObject(name, typeof(RectTransform))` gives an object whose Transform is a RectTransform.
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            Engine.objects.Add(this);
            if (withTransform) Attach(new Transform());
        }

        internal void Attach(Component c)
        {
            c.go = this;
            if (c is Transform t) m_transform = t;
            comps.Add(c);
            Engine.Register(c);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_active;

        public bool activeInHierarchy
        {
            get
            {
                for (var g = this; ; )
                {
                    if (!g.m_active || g.destroyed) return false;
                    var p = g.m_transform.m_parent;
                    if (p is null) return true;
                    g = p.go;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (m_active == value || destroyed) return;
            m_active = value;
            Engine.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { r.m_Type0, r.m_Type1 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            var c = (Component)Activator.CreateInstance(type, true);
            Cloner.FillSerialized(c);
            Attach(c);
            if (Engine.loading == 0) { Engine.Wake(c); Engine.Sync(c); }
            return c;
        }

        // Stand-in: AddComponent<RectTransform>() swaps the plain Transform for a RectTransform.
        Transform ReplaceTransform(Type type)
        {
            var old = m_transform;
            if (type.IsInstanceOfType(old)) return old;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.m_localPosition = old.m_localPosition; t.m_localRotation = old.m_localRotation; t.m_localScale = old.m_localScale;
            t.m_parent = old.m_parent;
            if (!(t.m_parent is null)) t.m_parent.children[t.m_parent.children.IndexOf(old)] = t;
            t.children.AddRange(old.children);
            foreach (var ch in t.children) ch.m_parent = t;
            old.children.Clear();
            t.go = this;
            comps[comps.IndexOf(old)] = t;
            m_transform = t;
            old.destroyed = true;
            Engine.Unregister(old);
            Engine.Register(t);
            return t;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in comps) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (var ch in m_transform.children)
            {
                found = ch.go.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in comps) if (c is T t) list.Add(t);
            foreach (var ch in m_transform.children) ch.go.CollectInChildren(list, includeInactive);
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = m_transform; !(t is null); t = t.m_parent)
            {
                if (!includeInactive && !t.go.activeInHierarchy) continue;
                T found = t.go.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// This stub only compares each object's whole name, so a name containing '/' never
        /// matches. Unity also accepts a hierarchy path such as "Parent/Child".
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var g in Engine.objects)
                if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool isOn; // engine components: active (and enabled) as last synced

        public GameObject gameObject => go;
        public Transform transform => go?.m_transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => go.GetComponentInParent<T>(includeInactive);

        // Engine components hear here when they become active (and enabled) or stop being so.
        internal virtual void Activate(bool on) { }
        // Engine components copy runtime data that plain field copying leaves out.
        internal virtual void AfterClone(Component original) { }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (Engine.loading == 0 && !destroyed) Engine.Sync(this); }
        }

        public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awakened, started, enableSent;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var mi = Engine.FindMethod(GetType(), methodName);
            if (mi == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name); return null; }
            var args = mi.GetParameters().Length == 0 ? null : new[] { value };
            return Engine.StartCoroutine(this, mi.Invoke(this, args) as IEnumerator, methodName);
        }

        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.methodName == methodName);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == (object)this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == (object)this && i.name == methodName);
        public bool IsInvoking() => Engine.invokes.Exists(i => i.owner == (object)this);
        public bool IsInvoking(string methodName) => Engine.invokes.Exists(i => i.owner == (object)this && i.name == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal enum Wait { Frame, Seconds, EndOfFrame, Routine }
        internal Wait wait;
        internal int frameDue;
        internal double timeDue;
        internal Coroutine waitFor;
    }
}
