// Stand-in for UnityEngine's RuntimeAnimatorController and AnimatorControllerParameter (engine not available here): the
// controller is an asset the host builds in code instead of an .controller file made in the editor. One layer ("Base Layer").
//
// Host building API (not Unity's):
//   var c = new RuntimeAnimatorController("Set_01");
//   c.AddParameter("Attack", AnimatorControllerParameterType.Trigger);            // optional default: bool, int or float
//   c.AddState("Idle", length: 1f, loop: true, tag: null, typeof(IdleBehaviour)); // path: "Idle", "Intro.Intro1" or
//                                                                                  // "Base Layer.Intro.Intro1"; short name = last part
//   c.AddState("LightAttacks.LightAttack1", 0.8f, false, "Attack", typeof(AttackState))
//       .AddEvent(0.3f, "EnableHitCollider", 1);                                  // method called by name on the object's scripts
//   c.AddMachine("Intro", typeof(IntroStateMachine))                              // sub-machine (made implicitly by state paths)
//       .AddEntryTransition("Intro.Intro2", AnimatorCondition.Equal("IntroIndex", 1));  // entry picks; else machine DefaultState
//   c.AddTransition("Idle", "LightAttacks.LightAttack1", 0.1f, null, AnimatorCondition.If("Attack"));  // from null = Any State
//   c.AddTransition("LightAttacks.LightAttack1", "Idle", 0.2f, exitTime: 0.9f);  // duration in seconds (FixedDuration)
//   c.DefaultState = "Idle";                                                      // a state or a machine; default: first state
// Names given to from/to/DefaultState are a full path, a path under "Base Layer", or a unique short name.
// A transition to a machine goes through its entry: OnStateMachineEnter of its behaviours runs first, then the entry
// transitions (else its DefaultState) pick the state. Machine behaviours also get OnStateEnter/Update/Exit of every state
// inside them (before the state's own behaviours); one instance per machine per Animator.
// Transition knobs: CanTransitionToSelf (Any State only, default false), Offset (normalized start time in the destination),
// FixedDuration (true: duration in seconds; false: fraction of the source state's length).
// Exit time: satisfied once normalizedTime >= exitTime; on a looping state with exitTime < 1, in the part of every loop after it.
// Behaviours: typeof(...) in AddState/AddMachine, or AddBehaviour<T>(setup) to set inspector fields on each new instance.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's animator controller types. States are kept in a flat list and matched by
    /// full path, or by short name when no full path matches. Machines are kept in a dictionary
    /// keyed by full path and created on demand along each dotted path, so a machine's parents
    /// always exist before it does. A transition is stored on its source state, or on the Any State
    /// list when its source is null. Behaviours are stored as factories, so each call creates a new
    /// instance through ScriptableObject.CreateInstance and applies the optional setup to it.
    /// </summary>
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;

        public int nameHash { get { return Animator.StringToHash(name); } }
    }

    public enum AnimatorConditionMode
    {
        If = 1,
        IfNot = 2,
        Greater = 3,
        Less = 4,
        Equals = 6,
        NotEqual = 7
    }

    public struct AnimatorCondition
    {
        public AnimatorConditionMode mode;
        public string parameter;
        public float threshold;

        public AnimatorCondition(AnimatorConditionMode mode, string parameter, float threshold)
        {
            this.mode = mode;
            this.parameter = parameter;
            this.threshold = threshold;
        }

        public static AnimatorCondition If(string parameter) { return new AnimatorCondition(AnimatorConditionMode.If, parameter, 0f); }
        public static AnimatorCondition IfNot(string parameter) { return new AnimatorCondition(AnimatorConditionMode.IfNot, parameter, 0f); }
        public static AnimatorCondition Greater(string parameter, float value) { return new AnimatorCondition(AnimatorConditionMode.Greater, parameter, value); }
        public static AnimatorCondition Less(string parameter, float value) { return new AnimatorCondition(AnimatorConditionMode.Less, parameter, value); }
        public static AnimatorCondition Equal(string parameter, int value) { return new AnimatorCondition(AnimatorConditionMode.Equals, parameter, value); }
        public static AnimatorCondition NotEqual(string parameter, int value) { return new AnimatorCondition(AnimatorConditionMode.NotEqual, parameter, value); }
    }

    public class RuntimeAnimatorController : Object
    {
        public const string LayerName = "Base Layer";

        public sealed class AnimEvent
        {
            public float time;
            public string method;
            public object argument;
        }

        public sealed class State
        {
            public string Name { get; internal set; }
            public string FullPath { get; internal set; }
            public string Tag;
            public float Length;
            public bool Loop;
            public float Speed = 1f;
            internal Machine machine;
            internal readonly List<Func<StateMachineBehaviour>> behaviours = new List<Func<StateMachineBehaviour>>();
            internal readonly List<AnimEvent> events = new List<AnimEvent>();
            internal readonly List<Transition> transitions = new List<Transition>();
            internal int fullPathHash;
            internal int shortNameHash;

            public State AddEvent(float normalizedTime, string method, object argument = null)
            {
                events.Add(new AnimEvent { time = normalizedTime, method = method, argument = argument });
                return this;
            }

            public State AddBehaviour<T>(Action<T> setup = null) where T : StateMachineBehaviour
            {
                behaviours.Add(MakeFactory(typeof(T), setup == null ? null : (Action<StateMachineBehaviour>)(b => setup((T)b))));
                return this;
            }
        }

        public sealed class Machine
        {
            public string FullPath { get; internal set; }
            public string DefaultState;
            internal Machine parent;
            internal readonly List<Func<StateMachineBehaviour>> behaviours = new List<Func<StateMachineBehaviour>>();
            internal readonly List<Transition> entryTransitions = new List<Transition>();
            internal State firstState;
            internal int pathHash;

            public Machine AddEntryTransition(string to, params AnimatorCondition[] conditions)
            {
                entryTransitions.Add(new Transition { To = to, conditions = conditions ?? new AnimatorCondition[0] });
                return this;
            }

            public Machine AddBehaviour<T>(Action<T> setup = null) where T : StateMachineBehaviour
            {
                behaviours.Add(MakeFactory(typeof(T), setup == null ? null : (Action<StateMachineBehaviour>)(b => setup((T)b))));
                return this;
            }

            internal bool Contains(State s)
            {
                for (Machine m = s.machine; m != null; m = m.parent)
                {
                    if (m == this)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public sealed class Transition
        {
            public string From { get; internal set; }
            public string To { get; internal set; }
            public float Duration;
            public float? ExitTime;
            public float Offset;
            public bool FixedDuration = true;
            public bool CanTransitionToSelf;
            internal AnimatorCondition[] conditions;

            public AnimatorCondition[] Conditions { get { return conditions; } }
        }

        readonly List<AnimatorControllerParameter> _parameters = new List<AnimatorControllerParameter>();
        readonly List<State> _states = new List<State>();
        readonly Dictionary<string, Machine> _machines = new Dictionary<string, Machine>();
        internal readonly List<Machine> machineOrder = new List<Machine>();
        internal readonly List<Transition> anyStateTransitions = new List<Transition>();

        /// <summary>
        /// Unlike Unity's class, which cannot be created with new, this constructor names the
        /// controller and creates the root "Base Layer" machine at once, which DefaultState and
        /// Root then read without a check.
        /// </summary>
        public RuntimeAnimatorController(string name)
        {
            this.name = name;
            GetMachine(LayerName);
        }

        public string DefaultState
        {
            get { return _machines[LayerName].DefaultState; }
            set { _machines[LayerName].DefaultState = value; }
        }

        public AnimatorControllerParameter[] parameters { get { return _parameters.ToArray(); } }
        internal List<State> states { get { return _states; } }

        public AnimatorControllerParameter AddParameter(string name, AnimatorControllerParameterType type, object defaultValue = null)
        {
            AnimatorControllerParameter p = new AnimatorControllerParameter { name = name, type = type };
            if (defaultValue != null)
            {
                p.defaultBool = defaultValue is bool ? (bool)defaultValue : Convert.ToDouble(defaultValue) != 0;
                p.defaultInt = defaultValue is bool ? ((bool)defaultValue ? 1 : 0) : Convert.ToInt32(defaultValue);
                p.defaultFloat = defaultValue is bool ? ((bool)defaultValue ? 1f : 0f) : Convert.ToSingle(defaultValue);
            }
            _parameters.RemoveAll(x => x.name == name);
            _parameters.Add(p);
            return p;
        }

        public State AddState(string path, float length = 1f, bool loop = false, string tag = null, params Type[] behaviours)
        {
            if (length <= 0f)
            {
                throw new ArgumentException("State length must be positive: " + path);
            }
            string full = FullPathOf(path);
            if (_states.Exists(s => s.FullPath == full))
            {
                throw new ArgumentException("State already exists: " + full);
            }
            int dot = full.LastIndexOf('.');
            State state = new State
            {
                Name = full.Substring(dot + 1),
                FullPath = full,
                Tag = tag,
                Length = length,
                Loop = loop,
                machine = GetMachine(full.Substring(0, dot))
            };
            state.fullPathHash = Animator.StringToHash(full);
            state.shortNameHash = Animator.StringToHash(state.Name);
            foreach (Type t in behaviours ?? new Type[0])
            {
                state.behaviours.Add(MakeFactory(t, null));
            }
            for (Machine m = state.machine; m != null; m = m.parent)
            {
                if (m.firstState == null)
                {
                    m.firstState = state;
                }
            }
            _states.Add(state);
            return state;
        }

        public Machine AddMachine(string path, params Type[] behaviours)
        {
            Machine m = GetMachine(FullPathOf(path));
            foreach (Type t in behaviours ?? new Type[0])
            {
                m.behaviours.Add(MakeFactory(t, null));
            }
            return m;
        }

        public Transition AddTransition(string from, string to, float duration = 0f, float? exitTime = null, params AnimatorCondition[] conditions)
        {
            Transition t = new Transition
            {
                From = from,
                To = to,
                Duration = duration,
                ExitTime = exitTime,
                conditions = conditions ?? new AnimatorCondition[0]
            };
            if (from == null)
            {
                anyStateTransitions.Add(t);
            }
            else
            {
                State s = FindState(from);
                if (s == null)
                {
                    throw new ArgumentException("No state '" + from + "' in controller " + name + " (add states before their transitions)");
                }
                s.transitions.Add(t);
            }
            return t;
        }

        static string FullPathOf(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("Empty state or machine path");
            }
            return path == LayerName || path.StartsWith(LayerName + ".", StringComparison.Ordinal) ? path : LayerName + "." + path;
        }

        Machine GetMachine(string full)
        {
            Machine m;
            if (_machines.TryGetValue(full, out m))
            {
                return m;
            }
            int dot = full.LastIndexOf('.');
            m = new Machine { FullPath = full, pathHash = Animator.StringToHash(full) };
            if (dot > 0)
            {
                m.parent = GetMachine(full.Substring(0, dot));
            }
            _machines[full] = m;
            machineOrder.Add(m);
            return m;
        }

        static Func<StateMachineBehaviour> MakeFactory(Type type, Action<StateMachineBehaviour> setup)
        {
            if (!typeof(StateMachineBehaviour).IsAssignableFrom(type))
            {
                throw new ArgumentException(type + " is not a StateMachineBehaviour");
            }
            return () =>
            {
                StateMachineBehaviour b = (StateMachineBehaviour)ScriptableObject.CreateInstance(type);
                if (setup != null)
                {
                    setup(b);
                }
                return b;
            };
        }

        internal State FindState(string nameOrPath)
        {
            string full = FullPathOf(nameOrPath);
            State found = _states.Find(s => s.FullPath == full);
            if (found == null)
            {
                found = _states.Find(s => s.Name == nameOrPath);
            }
            return found;
        }

        internal State FindState(int hash)
        {
            State found = _states.Find(s => s.fullPathHash == hash);
            return found ?? _states.Find(s => s.shortNameHash == hash);
        }

        internal Machine FindMachine(string path)
        {
            Machine m;
            return _machines.TryGetValue(FullPathOf(path), out m) ? m : null;
        }

        internal Machine Root { get { return _machines[LayerName]; } }
    }
}
