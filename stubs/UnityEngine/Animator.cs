// Part of a plain stand-in for the Unity engine (not Unity's code): a plain state machine animator.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName, stateTag;

        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }

        /// <summary>
        /// Unity's IsName also accepts the full path with the layer name, such as "Base
        /// Layer.idle"; this stub matches only the bare state name, and a null name gives false.
        /// </summary>
        public bool IsName(string name) { return name != null && name == stateName; }
        public bool IsTag(string tag) { return tag != null && tag == stateTag; }
    }

    // States the host gives an Animator; the first added state is the default one.
    public class AnimatorController : Object
    {
        internal readonly List<AnimatorState> states = new List<AnimatorState>();
        internal readonly List<Transition> transitions = new List<Transition>();

        internal sealed class Transition
        {
            internal string from, to;   // from null = any state
            internal AnimatorCondition[] conditions;
        }

        public AnimatorState AddState(string name, float length = 1f, bool loop = false, string tag = null)
        {
            AnimatorState s = new AnimatorState { name = name, length = length, loop = loop, tag = tag };
            states.Add(s);
            return s;
        }

        // No condition: fires at the state's end. An any-state transition never re-enters the playing state.
        public void AddTransition(string from, string to, params AnimatorCondition[] conditions)
        {
            transitions.Add(new Transition { from = from, to = to, conditions = conditions ?? new AnimatorCondition[0] });
        }

        internal AnimatorState Find(string name)
        {
            return states.Find(s => s.name == name);
        }
    }

    public class AnimatorState
    {
        public string name;
        public float length = 1f;
        public bool loop;
        public string tag;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        // Names of children (at any depth) shown while the state plays.
        public List<string> shownChildren = new List<string>();
    }

    public sealed class AnimatorCondition
    {
        internal enum Kind { Trigger, Bool, Int, End }
        internal Kind kind;
        internal string param;
        internal bool boolValue;
        internal int intValue;

        public static AnimatorCondition Trigger(string name) { return new AnimatorCondition { kind = Kind.Trigger, param = name }; }
        public static AnimatorCondition Bool(string name, bool value) { return new AnimatorCondition { kind = Kind.Bool, param = name, boolValue = value }; }
        public static AnimatorCondition Int(string name, int value) { return new AnimatorCondition { kind = Kind.Int, param = name, intValue = value }; }
        public static AnimatorCondition End() { return new AnimatorCondition { kind = Kind.End }; }
    }

    public class Animator : Behaviour
    {
        [SerializeField] private AnimatorController m_Controller;
        private readonly HashSet<string> triggers = new HashSet<string>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private AnimatorState current;
        private float stateTime;
        private int version;    // changes when the state machine is reset
        private Dictionary<AnimatorState, List<StateMachineBehaviour>> instances;
        private AnimatorController instancesFor;

        public AnimatorController controller
        {
            get { return m_Controller; }
            set
            {
                if (ReferenceEquals(value, m_Controller)) return;
                ResetMachine();
                m_Controller = value;
            }
        }

        public string currentStateName { get { return current == null ? null : current.name; } }

        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        /// <summary>
        /// Unity warns when a parameter is not defined in the controller; this stub declares no
        /// parameters, so an unknown bool reads false and an unknown integer reads 0, with no
        /// message.
        /// </summary>
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }

        /// <summary>
        /// layerIndex is ignored: the stub has a single layer, whereas Unity keeps a current state
        /// for each layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (current != null) return Info(current, stateTime);
            if (m_Controller != null && m_Controller.states.Count > 0) return Info(m_Controller.states[0], 0f);
            return new AnimatorStateInfo();
        }

        private static AnimatorStateInfo Info(AnimatorState s, float time)
        {
            return new AnimatorStateInfo
            {
                stateName = s.name,
                stateTag = s.tag,
                length = s.length,
                normalizedTime = s.length > 0f ? time / s.length : 1f
            };
        }

        // Unity resets the state machine and its parameters when the animator is disabled.
        internal override void EngineDisable()
        {
            ResetMachine();
            triggers.Clear();
            bools.Clear();
            ints.Clear();
        }

        private void ResetMachine()
        {
            if (current != null) Show(current, false);
            current = null;
            stateTime = 0f;
            version++;
        }

        internal static void UpdateAll(float dt)
        {
            foreach (Component c in Engine.components.ToArray())
                if (c is Animator a && a.enableCalled && !a.destroyed) a.Tick(dt);
        }

        private bool Interrupted(int v)
        {
            return v != version || destroyed || !enableCalled;
        }

        private void Tick(float dt)
        {
            if (m_Controller == null || m_Controller.states.Count == 0) return;
            int v = version;
            if (current == null)
            {
                Enter(m_Controller.states[0]);
                if (Interrupted(v)) return;
            }
            AnimatorController.Transition tr = FindTransition();
            if (tr != null)
            {
                foreach (AnimatorCondition c in tr.conditions)
                    if (c.kind == AnimatorCondition.Kind.Trigger) triggers.Remove(c.param);
                AnimatorState old = current;
                AnimatorStateInfo oldInfo = Info(old, stateTime);
                foreach (StateMachineBehaviour b in Behaviours(old))
                {
                    Call(() => b.OnStateExit(this, oldInfo, 0));
                    if (Interrupted(v)) return;
                }
                Show(old, false);
                Enter(m_Controller.Find(tr.to));
                return;
            }
            stateTime += dt;
            AnimatorState cur = current;
            foreach (StateMachineBehaviour b in Behaviours(cur))
            {
                AnimatorStateInfo info = Info(cur, stateTime);
                Call(() => b.OnStateUpdate(this, info, 0));
                if (Interrupted(v)) return;
            }
        }

        private void Enter(AnimatorState s)
        {
            int v = version;
            current = s;
            stateTime = 0f;
            Show(s, true);
            if (Interrupted(v)) return;
            foreach (StateMachineBehaviour b in Behaviours(s))
            {
                AnimatorStateInfo info = Info(s, 0f);
                Call(() => b.OnStateEnter(this, info, 0));
                if (Interrupted(v)) return;
            }
        }

        private AnimatorController.Transition FindTransition()
        {
            // Transitions out of the current state are tried before any-state ones, the reverse of
            // Unity, which evaluates Any State transitions first; the chosen transition switches
            // state at once, with no blend time.
            foreach (AnimatorController.Transition t in m_Controller.transitions)
                if (t.from != null && t.from == current.name && Holds(t) && m_Controller.Find(t.to) != null) return t;
            foreach (AnimatorController.Transition t in m_Controller.transitions)
                if (t.from == null && t.to != current.name && Holds(t) && m_Controller.Find(t.to) != null) return t;
            return null;
        }

        private bool Holds(AnimatorController.Transition t)
        {
            bool atEnd = current.length <= 0f || stateTime / current.length >= 1f;
            if (t.conditions.Length == 0) return atEnd;
            foreach (AnimatorCondition c in t.conditions)
            {
                switch (c.kind)
                {
                    case AnimatorCondition.Kind.Trigger: if (!triggers.Contains(c.param)) return false; break;
                    case AnimatorCondition.Kind.Bool: if (GetBool(c.param) != c.boolValue) return false; break;
                    case AnimatorCondition.Kind.Int: if (GetInteger(c.param) != c.intValue) return false; break;
                    default: if (!atEnd) return false; break;
                }
            }
            return true;
        }

        // This animator's own copies of the controller's behaviours (their fields persist).
        private List<StateMachineBehaviour> Behaviours(AnimatorState s)
        {
            if (instancesFor != m_Controller || instances == null)
            {
                instances = new Dictionary<AnimatorState, List<StateMachineBehaviour>>();
                instancesFor = m_Controller;
            }
            if (!instances.TryGetValue(s, out List<StateMachineBehaviour> list))
            {
                list = new List<StateMachineBehaviour>();
                foreach (StateMachineBehaviour b in s.behaviours)
                    if (b != null) list.Add(Engine.CloneAsset(b));
                instances[s] = list;
            }
            return new List<StateMachineBehaviour>(list);
        }

        private void Show(AnimatorState s, bool visible)
        {
            foreach (string n in s.shownChildren)
            {
                Transform t = FindDeep(transform, n);
                if (t != null) t.gameObject.SetActive(visible);
            }
        }

        private static Transform FindDeep(Transform t, string n)
        {
            foreach (Transform c in t.children)
            {
                if (c.gameObject.name == n) return c;
                Transform r = FindDeep(c, n);
                if (r != null) return r;
            }
            return null;
        }

        private static void Call(Action a)
        {
            try { a(); }
            catch (Exception ex) { Engine.LogException(ex); }
        }
    }
}
