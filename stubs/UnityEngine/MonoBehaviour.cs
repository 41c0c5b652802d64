// Stand-in of Unity's MonoBehaviour for running the scripts headless: messages found by name (private ones
// too), Invoke by method name on scaled time, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        // Calls the named method with the argument if it takes one; an exception is reported and play goes on.
        internal void Call(string name, object arg = null)
        {
            MethodInfo m = FindMethod(GetType(), name);
            if (m == null) return;
            object result;
            try
            {
                result = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Runtime.Report(this, name, e.InnerException);
                return;
            }
            if (result is IEnumerator routine) StartCoroutine(routine);
        }

        Dictionary<string, Action> frameCalls;

        // The frame messages, through a delegate made once per script and message.
        internal void CallFrame(string name)
        {
            if (frameCalls == null) frameCalls = new Dictionary<string, Action>();
            if (!frameCalls.TryGetValue(name, out Action call))
            {
                MethodInfo m = FindMethod(GetType(), name);
                call = m == null ? null : m.GetParameters().Length == 0 && m.ReturnType == typeof(void)
                    ? (Action)m.CreateDelegate(typeof(Action), this) : () => Call(name);
                frameCalls[name] = call;
            }
            if (call == null) return;
            try { call(); }
            catch (Exception e) { Runtime.Report(this, name, e); }
        }

        internal override void EngineAwake() { Call("Awake"); }
        internal override void EngineEnable() { Call("OnEnable"); }
        internal override void EngineDisable() { Call("OnDisable"); }

        public void Invoke(string methodName, float time) { Runtime.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Runtime.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Runtime.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return Runtime.IsInvoking(this, methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = FindMethod(GetType(), methodName);
            // A name with no such method gives a NullReferenceException in this stub, where Unity
            // logs an error and starts no coroutine.
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;
        internal bool atEndOfFrame;
        internal Coroutine waitingFor;
        internal bool stopped;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }
}
