// Stand-in of Unity's object model for running the game's scripts headless: Object with Unity's null,
// GameObject, Component, Behaviour, Instantiate (a copy of the whole hierarchy) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public int GetInstanceID() { return instanceId; }
        public override string ToString() { return name; }
        /// <summary>
        /// This Equals compares references only, so a destroyed object does not Equals null here,
        /// unlike Unity, whose Equals treats a destroyed object as null just as == does.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Runtime.Clone(original, parent, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Runtime.Clone(original, null, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Runtime.Clone(original, parent, position, rotation); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj) Runtime.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (obj) Runtime.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object or its component marks its root as persistent in this stub, while
            // Unity applies DontDestroyOnLoad only to root GameObjects and warns for others.
            if (go != null) go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : class
        {
            foreach (Component c in Runtime.SceneComponents())
                if (c is T t && c.gameObject.activeInHierarchy) return t;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : class
        {
            var found = new List<T>();
            foreach (Component c in Runtime.SceneComponents())
                if (c is T t && c.gameObject.activeInHierarchy) found.Add(t);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isPrefab;
        internal bool persistent;
        Transform transformValue;

        /// <summary>
        /// The tag is a plain field, so any string is accepted here, unlike Unity, whose setter
        /// throws for a tag that is not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            isPrefab = Runtime.buildingPrefab;
            bool rect = Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0;
            transformValue = rect ? new RectTransform() : new Transform();
            Attach(transformValue);
            Runtime.objects.Add(this);
            foreach (Type t in componentTypes)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return activeSelfValue && !destroyed && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy); }
        }
        internal bool inScene { get { return !isPrefab && !destroyed; } }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            if (Runtime.building) { activeSelfValue = value; return; }
            var before = new List<(GameObject, bool)>();
            foreach (Transform t in transform.SelfAndDescendants()) before.Add((t.gameObject, t.gameObject.activeInHierarchy));
            activeSelfValue = value;
            foreach (var (go, was) in before)
            {
                bool now = go.activeInHierarchy;
                if (was != now && go.inScene) go.ActivationChanged(now);
            }
        }

        internal void ActivationChanged(bool nowActive)
        {
            foreach (Component c in components.ToArray())
                if (c is Behaviour b)
                {
                    if (nowActive) b.BecomeActive();
                    else b.BecomeInactive();
                }
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Runtime.scripts.Add(mb);
            if (c is IEngineTick) Runtime.tickers.Add(c);
            if (c is Rigidbody2D rb) Physics2D.bodies.Add(rb);
            if (c is Collider2D col) Physics2D.colliders.Add(col);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (inScene && activeInHierarchy && !Runtime.building && c is Behaviour b) b.BecomeActive();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (Transform t in transform.SelfAndDescendants())
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components) if (c is T found) return found;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (Transform t in transform.SelfAndDescendants())
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components) if (c is T found) list.Add(found);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects are searched too in this stub, unlike Unity, whose
            // GetComponentInParent without includeInactive skips components on inactive
            // GameObjects.
            for (Transform t = transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components) if (c is T found) return found;
            return default(T);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined finds nothing and gives null in this stub, unlike Unity,
            // which throws.
            foreach (GameObject go in Runtime.objects.ToArray())
                if (go.inScene && go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        // Sends a message to every script on the object, disabled ones too, as Unity does for physics messages.
        internal void SendToScripts(string method, object arg)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) mb.Call(method, arg);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        // Called on the copy after Instantiate copied the fields, to reset what a copy must not share.
        internal virtual void AfterClone() { }

        public bool CompareTag(string t) { return owner.tag == t; }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        internal bool awoken;
        internal bool started;
        internal bool onEnableSent;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (!awoken || !gameObject.activeInHierarchy || !gameObject.inScene) return;
                if (value) SendEnable(); else SendDisable();
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }

        internal void BecomeActive()
        {
            // A component destroyed by an earlier one's Awake (DestroyImmediate of its object) gets no messages.
            if (destroyed) return;
            if (!awoken)
            {
                awoken = true;
                EngineAwake();
            }
            if (destroyed) return;
            if (enabledValue) SendEnable();
        }

        internal void BecomeInactive()
        {
            if (onEnableSent) SendDisable();
            if (this is MonoBehaviour mb) Runtime.StopCoroutines(mb);
        }

        void SendEnable() { if (!onEnableSent) { onEnableSent = true; EngineEnable(); } }
        void SendDisable() { if (onEnableSent) { onEnableSent = false; EngineDisable(); } }

        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
    }
}
