// Stand-in of Unity's Animator for running the game's scripts headless: a small state machine on bool and int
// parameters that the host describes with RuntimeAnimatorController's builder; no pose is animated.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public struct AnimatorStateInfo
    {
        readonly string stateName;
        readonly string stateTag;
        readonly float time;
        readonly float stateLength;

        internal AnimatorStateInfo(string name, string tag, float time, float length)
        {
            stateName = name;
            stateTag = tag ?? "";
            this.time = time;
            stateLength = length;
        }

        // Time in the state over its length: past 1 once a state has played through (looping or not).
        public float normalizedTime { get { return stateLength > 0f ? time / stateLength : 0f; } }
        public float length { get { return stateLength; } }
        public bool IsName(string name) { return stateName != null && stateName == name; }
        public bool IsTag(string tag) { return stateName != null && stateTag == tag; }
    }

    // Unity builds this from the project's controller asset; here the host describes it with the builder:
    // new RuntimeAnimatorController("Menu").State("Idle", 1f).State("MoveUp", 0.5f, tag: "Up")
    //     .When("Idle", "MoveUp", "MoveUp", true).AtEnd("MoveUp", "Idle").Key("MoveUp", 1f, "AnimationFinished", true)
    public class RuntimeAnimatorController : Object
    {
        // Use as the from-state of a transition that may fire from any state (not into the state it leads to).
        public const string AnyState = "*";

        internal class StateDef
        {
            public string name, tag;
            public float length;
            public bool loop;
            public readonly List<(float at, string member, object value)> keys = new List<(float, string, object)>();
        }

        internal class Condition
        {
            public string parameter, op;
            public bool isInt, flag;
            public int number;

            public bool Holds(Animator a)
            {
                if (!isInt) return a.GetBool(parameter) == flag;
                int v = a.GetInteger(parameter);
                switch (op)
                {
                    case "==": return v == number;
                    case "!=": return v != number;
                    case ">": return v > number;
                    default: return v < number;
                }
            }
        }

        internal class Transition
        {
            public string from, to;
            public float exitTime = -1f;
            public readonly List<Condition> conditions = new List<Condition>();
        }

        internal readonly Dictionary<string, StateDef> states = new Dictionary<string, StateDef>();
        internal readonly List<Transition> transitions = new List<Transition>();
        internal string defaultState;

        public RuntimeAnimatorController() { }
        public RuntimeAnimatorController(string name) { this.name = name; }

        // The controller whose states run: itself, or the one an override controller overrides.
        internal virtual RuntimeAnimatorController source { get { return this; } }

        // A state of length seconds; the first one added is the default state. A looping state fires its keys
        // every cycle, another only once per entry.
        public RuntimeAnimatorController State(string name, float length, string tag = null, bool loop = false)
        {
            Editable();
            if (length <= 0f) throw new ArgumentException("a state's length must be positive", nameof(length));
            states[name] = new StateDef { name = name, tag = tag, length = length, loop = loop };
            if (defaultState == null) defaultState = name;
            return this;
        }

        // Goes from -> to as soon as the bool parameter equals value (from may be AnyState).
        public RuntimeAnimatorController When(string from, string to, string parameter, bool value)
        {
            Editable();
            transitions.Add(new Transition { from = from, to = to });
            return And(parameter, value);
        }

        // Goes from -> to as soon as the int parameter compares to value with op: "==", "!=", ">" or "<".
        public RuntimeAnimatorController WhenInt(string from, string to, string parameter, int value, string op = "==")
        {
            Editable();
            transitions.Add(new Transition { from = from, to = to });
            return AndInt(parameter, value, op);
        }

        // Goes from -> to when the state's normalized time reaches exitTime (1: its end), and the conditions
        // added with And/AndInt, if any, hold.
        public RuntimeAnimatorController AtEnd(string from, string to, float exitTime = 1f)
        {
            Editable();
            transitions.Add(new Transition { from = from, to = to, exitTime = exitTime });
            return this;
        }

        // One more condition on the transition added last.
        public RuntimeAnimatorController And(string parameter, bool value)
        {
            LastTransition().conditions.Add(new Condition { parameter = parameter, flag = value });
            return this;
        }

        public RuntimeAnimatorController AndInt(string parameter, int value, string op = "==")
        {
            if (op != "==" && op != "!=" && op != ">" && op != "<") throw new ArgumentException("op must be ==, !=, > or <", nameof(op));
            LastTransition().conditions.Add(new Condition { parameter = parameter, isInt = true, number = value, op = op });
            return this;
        }

        // Sets the field or property member to value on every component of the animator's object that has it,
        // when the state reaches normalized time at (0: on entering it, 1: its end).
        public RuntimeAnimatorController Key(string state, float at, string member, object value)
        {
            Editable();
            if (!states.TryGetValue(state, out StateDef s)) throw new ArgumentException("no state " + state + " (add it first)", nameof(state));
            s.keys.Add((at, member, value));
            return this;
        }

        Transition LastTransition()
        {
            Editable();
            if (transitions.Count == 0) throw new InvalidOperationException("And needs a transition before it");
            return transitions[transitions.Count - 1];
        }

        void Editable()
        {
            if (this is AnimatorOverrideController) throw new InvalidOperationException("an override controller takes the states of the controller it overrides");
        }
    }

    // Runs the states of the controller it overrides; its clips would only change the look.
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        internal override RuntimeAnimatorController source { get { return runtimeAnimatorController?.source; } }
    }

    public class Animator : Behaviour, IEngineTick
    {
        RuntimeAnimatorController controller;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        RuntimeAnimatorController.StateDef current;
        float time;
        bool resetOnEnable;

        public float speed = 1f;
        // UnscaledTime keeps the animator going while Time.timeScale is 0 (a pause menu's panels).
        public AnimatorUpdateMode updateMode;

        // Setting another controller starts it afresh: default state, parameters cleared.
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                if (ReferenceEquals(value, controller)) return;
                controller = value;
                Restart();
            }
        }

        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public int GetInteger(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }
        public void SetInteger(string name, int value) { ints[name] = value; }

        // Without a normalizedTime, a state already playing goes on; a state the controller lacks plays with
        // length 1 and no tag.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (current != null && current.name == stateName) return;
                normalizedTime = 0f;
            }
            Enter(stateName, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return current == null ? default(AnimatorStateInfo) : new AnimatorStateInfo(current.name, current.tag, time, current.length);
        }

        float normalized { get { return time / current.length; } }

        void Restart()
        {
            bools.Clear();
            ints.Clear();
            current = null;
            time = 0f;
            if (onEnableSent) EnterDefault();
        }

        void EnterDefault()
        {
            RuntimeAnimatorController graph = controller?.source;
            if (graph != null && graph.defaultState != null) Enter(graph.defaultState, 0f);
        }

        void Enter(string stateName, float normalizedStart)
        {
            RuntimeAnimatorController graph = controller?.source;
            if (graph == null || !graph.states.TryGetValue(stateName, out current))
                current = new RuntimeAnimatorController.StateDef { name = stateName, length = 1f };
            time = normalizedStart * current.length;
            FireKeys(-1f, normalizedStart);
        }

        // Keys of the current state whose point lies in (from, to], repeated each cycle for a looping state.
        void FireKeys(float from, float to)
        {
            RuntimeAnimatorController.StateDef state = current;
            if (state.keys.Count == 0) return;
            int last = state.loop ? (int)Math.Floor(to) : 0;
            for (int cycle = Math.Max(0, (int)Math.Floor(from)); cycle <= last; cycle++)
                foreach (var (at, member, value) in state.keys)
                    if (cycle + at > from && cycle + at <= to) SetMember(member, value);
        }

        void SetMember(string member, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (Component c in gameObject.components.ToArray())
            {
                FieldInfo f = c.GetType().GetField(member, flags);
                if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                {
                    f.SetValue(c, Coerce(value, f.FieldType));
                    continue;
                }
                PropertyInfo p = c.GetType().GetProperty(member, BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.CanWrite) p.SetValue(c, Coerce(value, p.PropertyType));
            }
        }

        static object Coerce(object value, Type type)
        {
            return value == null || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type);
        }

        // The first transition that holds: from any state (not into the current one), then from the current state.
        bool TryTransition()
        {
            RuntimeAnimatorController graph = controller?.source;
            return graph != null && (TryFrom(graph, RuntimeAnimatorController.AnyState) || TryFrom(graph, current.name));
        }

        bool TryFrom(RuntimeAnimatorController graph, string from)
        {
            foreach (RuntimeAnimatorController.Transition t in graph.transitions)
            {
                if (t.from != from || (from == RuntimeAnimatorController.AnyState && t.to == current.name)) continue;
                if (t.exitTime >= 0f && normalized < t.exitTime) continue;
                bool holds = true;
                foreach (RuntimeAnimatorController.Condition c in t.conditions) holds &= c.Holds(this);
                if (!holds) continue;
                Enter(t.to, 0f);
                return true;
            }
            return false;
        }

        void IEngineTick.EngineTick(float deltaTime)
        {
            if (!onEnableSent) return;
            if (current == null) EnterDefault();
            if (current == null || TryTransition()) return;
            float before = normalized;
            time += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : deltaTime) * speed;
            FireKeys(before, normalized);
            TryTransition();
        }

        // Unity starts an animator afresh when it is enabled again (its object reactivated, or itself).
        internal override void EngineEnable()
        {
            if (resetOnEnable) Restart();
            else if (current == null) EnterDefault();
            resetOnEnable = false;
        }

        internal override void EngineDisable() { resetOnEnable = true; }

        // A copy starts like a new animator of the same controller, with its own parameters.
        internal override void AfterClone()
        {
            bools = new Dictionary<string, bool>();
            ints = new Dictionary<string, int>();
            current = null;
            time = 0f;
            resetOnEnable = false;
        }
    }
}
