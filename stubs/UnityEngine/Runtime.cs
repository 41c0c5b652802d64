// Stand-in of Unity's player loop for running the scripts headless: the host registers a builder per scene,
// loads scenes and steps frames; Time, SceneManager and AsyncOperation follow Unity's documented behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;
    }

    public static class Runtime
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static AsyncOperation pendingLoad;
        static float fixedAccumulator;
        internal static bool building;
        internal static bool buildingPrefab;

        public static string activeScene { get; private set; } = "";
        public static bool quit { get; private set; }
        public static int exceptionCount { get; private set; }
        public static Action<string> log = Console.Error.WriteLine;

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float at;
            public float repeat;
        }

        // Everything the host creates inside this call is a prefab: a template outside the scene.
        public static T Prefab<T>(Func<T> create)
        {
            bool was = buildingPrefab;
            buildingPrefab = true;
            try { return create(); } finally { buildingPrefab = was; }
        }

        public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }

        public static void Reset()
        {
            // The previous app's objects end as Unity ends them (OnDisable, OnDestroy), so nothing they
            // subscribed to outlives them.
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            scripts.Clear();
            tickers.Clear();
            invokes.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            pendingLoad = null;
            fixedAccumulator = 0f;
            activeScene = "";
            quit = false;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Time.time = 0f;
            Time.unscaledTime = 0f;
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.persistent && !go.isPrefab && go.transform.parent == null && !go.destroyed) DestroyNow(go);
            objects.RemoveAll(o => o.destroyed);
            activeScene = name;
            var before = new HashSet<GameObject>(objects);
            building = true;
            try { sceneBuilders[name](); }
            finally { building = false; }
            foreach (GameObject go in objects.ToArray())
                if (!before.Contains(go) && go.inScene && go.activeInHierarchy) go.ActivationChanged(true);
        }

        internal static IEnumerable<Component> SceneComponents()
        {
            // Objects leave the list only at the end of a frame, so an index walk sees those made meanwhile.
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                if (!go.inScene) continue;
                List<Component> list = go.components;
                for (int j = 0; j < list.Count; j++)
                    if (!list[j].destroyed) yield return list[j];
            }
        }

        // Scripts and ticking engine components of live objects, in the order they were made.
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<Component> tickers = new List<Component>();

        static List<MonoBehaviour> ActiveScripts()
        {
            var active = new List<MonoBehaviour>(scripts.Count);
            foreach (MonoBehaviour mb in scripts)
                if (!mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.inScene && mb.gameObject.activeInHierarchy) active.Add(mb);
            return active;
        }

        static void SendFrame(string message)
        {
            foreach (MonoBehaviour mb in ActiveScripts())
            {
                if (!mb.started)
                {
                    mb.started = true;
                    mb.Call("Start");
                }
            }
            foreach (MonoBehaviour mb in ActiveScripts()) if (mb.started) mb.CallFrame(message);
        }

        internal static void Report(MonoBehaviour where, string method, Exception e)
        {
            exceptionCount++;
            log($"{e.GetType().Name} in {where.GetType().Name}.{method} on {where.name}: {e.Message}\n{e.StackTrace}");
        }

        public static void Quit()
        {
            if (quit) return;
            quit = true;
            Application.RaiseQuitting();
            foreach (Component c in SceneComponents())
                if (c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.Call("OnApplicationQuit");
        }

        // One frame of play: fixed steps with physics, Start, Update, invokes, coroutines, animators,
        // LateUpdate, end-of-frame coroutines, then destruction and scene activation.
        public static void Step()
        {
            Time.frameCount++;
            // Each step counts as exactly one sixtieth of a second of unscaled time, unlike Unity,
            // where unscaledDeltaTime is the measured real time of the frame; with timeScale 0.5,
            // for example, deltaTime is min(1/60, 0.3333333) * 0.5 = 1/120 on every frame.
            Time.unscaledDeltaTime = FrameTime;
            Time.unscaledTime += FrameTime;
            float dt = Math.Min(FrameTime, Time.maximumDeltaTime) * Time.timeScale;
            fixedAccumulator += dt;
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                // Time.time is not advanced during these fixed steps, so a FixedUpdate reads the
                // time of the previous frame, unlike Unity, where Time.time read inside
                // FixedUpdate returns the fixed-step clock.
                Time.deltaTime = Time.fixedDeltaTime;
                SendFrame("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            Time.time += dt;
            SendFrame("Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (Component c in tickers.ToArray())
                if (!c.destroyed && c.gameObject.inScene && c.gameObject.activeInHierarchy) ((IEngineTick)c).EngineTick(dt);
            foreach (MonoBehaviour mb in ActiveScripts()) if (mb.started) mb.CallFrame("LateUpdate");
            RunCoroutines(true);
            foreach (var (obj, at) in pendingDestroy.ToArray())
                if (at <= Time.time)
                {
                    pendingDestroy.Remove((obj, at));
                    if (obj) DestroyNow(obj);
                }
            objects.RemoveAll(o => o.destroyed);
            scripts.RemoveAll(c => c.destroyed);
            tickers.RemoveAll(c => c.destroyed);
            if (pendingLoad != null && pendingLoad.allowSceneActivation)
            {
                AsyncOperation op = pendingLoad;
                pendingLoad = null;
                LoadScene(op.sceneName);
                op.isDone = true;
            }
        }

        internal static AsyncOperation LoadAsync(string name)
        {
            pendingLoad = new AsyncOperation(name);
            return pendingLoad;
        }

        // Invoke ---------------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { target = mb, method = method, at = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.target == (object)mb && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Exists(i => i.target == (object)mb && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.at > Time.time) continue;
                if (!i.target || i.target.gameObject.isPrefab) { invokes.Remove(i); continue; }
                if (!i.target.gameObject.activeInHierarchy) continue;
                if (i.repeat > 0f) i.at += i.repeat; else invokes.Remove(i);
                i.target.Call(i.method);
            }
        }

        // Coroutines ------------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            var co = new Coroutine(mb, routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines) if (co.owner == (object)mb) co.stopped = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.stopped || !co.owner || !co.owner.gameObject.activeInHierarchy) { co.stopped = true; continue; }
                if (co.atEndOfFrame != endOfFrame) continue;
                if (co.waitingFor != null && !co.waitingFor.done && !co.waitingFor.stopped) continue;
                if (co.resumeAt > Time.time) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done || c.stopped);
        }

        static void Advance(Coroutine co)
        {
            co.atEndOfFrame = false;
            co.waitingFor = null;
            co.resumeAt = 0f;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Report(co.owner, "coroutine", e);
                    co.done = true;
                    return;
                }
                if (!more) { co.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: co.resumeAt = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: co.atEndOfFrame = true; return;
                    case Coroutine other: co.waitingFor = other; return;
                    // A yielded AsyncOperation resumes the coroutine on the next frame whether or
                    // not the load has finished, unlike Unity, which resumes it only once the
                    // operation is done.
                    case AsyncOperation op: return;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    default: return;
                }
            }
            co.done = true;
        }

        // Destroy ---------------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float t) { pendingDestroy.Add((obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && b.gameObject.inScene)
            {
                if (b.onEnableSent) b.enabled = false;
                if (b is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    if (mb.awoken) mb.Call("OnDestroy");
                    CancelInvoke(mb, null);
                }
            }
            c.destroyed = true;
        }

        // Instantiate -----------------------------------------------------------------------------

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = building;
            building = true;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            finally { building = wasBuilding; }
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (parent != null) copy.transform.SetParent(parent, position.HasValue);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var pair in map)
                if (pair.Value is Component c) c.AfterClone();
            if (!building && copy.inScene)
                foreach (Transform t in copy.transform.SelfAndDescendants())
                    if (t.gameObject.activeInHierarchy) t.gameObject.ActivationChanged(true);
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            bool rect = source.transform is RectTransform;
            var copy = new GameObject(source.name, rect ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (rect) ((RectTransform)copy.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(nc);
                if (c is Behaviour b) ((Behaviour)nc).enabledValue = b.enabledValue;
                map[c] = nc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.SetParent(copy.transform, false);
                cc.transform.localPosition = child.localPosition;
                cc.transform.localRotation = child.localRotation;
                cc.transform.localScale = child.localScale;
            }
            return copy;
        }

        const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Copies what Unity serializes: every field of the engine's own components, and the public or
        // [SerializeField] fields of scripts; references into the copied hierarchy point into the copy.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (f.IsInitOnly && !engineType) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.GetCustomAttribute<NonSerializedAttribute>() != null && !engineType) continue;
                    object value = f.GetValue(from);
                    if (value is Array grid && grid.Rank > 1 && !engineType) continue;
                    f.SetValue(to, CopyValue(value, map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                case IList list when value.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) nl.Add(CopyValue(item, map));
                    return nl;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.Assembly == typeof(Object).Assembly || type.GetCustomAttribute<SerializableAttribute>() == null) return value;
            object copy = RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                    f.SetValue(copy, CopyValue(f.GetValue(value), map));
            return copy;
        }
    }

    // Engine components that advance each frame (animators, audio) implement this.
    internal interface IEngineTick
    {
        void EngineTick(float deltaTime);
    }

    public class AsyncOperation : YieldInstruction
    {
        internal readonly string sceneName;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress reads 0.9 from the start and 1 once done, with no values in between, unlike
        /// Unity, where it climbs from 0 while the scene loads.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0.9f; } }

        internal AsyncOperation(string sceneName) { this.sceneName = sceneName; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
    /// <summary>
    /// These inspector attributes drop their arguments, unlike Unity, whose HeaderAttribute,
    /// RangeAttribute and TooltipAttribute keep them in public fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Runtime.LoadAsync(sceneName); }
    }
}
