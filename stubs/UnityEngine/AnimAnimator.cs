// Stand-in for UnityEngine's Animator, AnimatorStateInfo and StateMachineBehaviour (engine not available here): runs the
// state machine of a RuntimeAnimatorController built by the host (see AnimController.cs) once per frame, after coroutines.
// Per Animator, one layer: parameters, current and next state, transitions, clip events and behaviour callbacks.
// Without a controller an Animator only keeps the parameters set on it.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using State = UnityEngine.RuntimeAnimatorController.State;
using Machine = UnityEngine.RuntimeAnimatorController.Machine;
using Transition = UnityEngine.RuntimeAnimatorController.Transition;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        bool _valid;
        int _fullPathHash;
        int _shortNameHash;
        int _layerNameHash;
        int _tagHash;
        float _normalizedTime;
        float _length;
        float _speed;
        bool _loop;

        internal AnimatorStateInfo(State state, float normalizedTime)
        {
            _valid = true;
            _fullPathHash = state.fullPathHash;
            _shortNameHash = state.shortNameHash;
            _layerNameHash = Animator.StringToHash(RuntimeAnimatorController.LayerName + "." + state.Name);
            _tagHash = Animator.StringToHash(state.Tag ?? "");
            _normalizedTime = normalizedTime;
            _speed = state.Speed;
            _length = state.Speed > 0f ? state.Length / state.Speed : state.Length;
            _loop = state.Loop;
        }

        public int fullPathHash { get { return _fullPathHash; } }
        public int shortNameHash { get { return _shortNameHash; } }
        public int nameHash { get { return _fullPathHash; } }
        public int tagHash { get { return _tagHash; } }
        public float normalizedTime { get { return _normalizedTime; } }
        public float length { get { return _length; } }
        public float speed { get { return _speed; } }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get { return _loop; } }

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return _valid && (h == _fullPathHash || h == _shortNameHash || h == _layerNameHash);
        }

        public bool IsTag(string tag)
        {
            return _valid && Animator.StringToHash(tag) == _tagHash;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
        }

        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
        }
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController _controller;
        float _speed = 1f;

        public bool applyRootMotion { get; set; }

        public float speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return _controller; }
            set
            {
                _controller = value;
                s_runtimes.Remove(this);
            }
        }

        public AnimatorControllerParameter[] parameters
        {
            get { return _controller != null ? _controller.parameters : new AnimatorControllerParameter[0]; }
        }

        public int parameterCount { get { return parameters.Length; } }
        public int layerCount { get { return _controller != null ? 1 : 0; } }

        // ---- hashes ----

        static readonly Dictionary<string, int> s_hashes = new Dictionary<string, int>();
        static uint[] s_crcTable;

        public static int StringToHash(string name)
        {
            if (name == null)
            {
                return 0;
            }
            int hash;
            if (s_hashes.TryGetValue(name, out hash))
            {
                return hash;
            }
            if (s_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[i] = c;
                }
                s_crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            hash = (int)(crc ^ 0xFFFFFFFFu);
            s_hashes[name] = hash;
            return hash;
        }

        // ---- parameters ----

        public void SetBool(string name, bool value) { SetParam(StringToHash(name), name, ParamKind.Bool, value ? 1f : 0f); }
        public void SetBool(int id, bool value) { SetParam(id, null, ParamKind.Bool, value ? 1f : 0f); }
        public void SetTrigger(string name) { SetParam(StringToHash(name), name, ParamKind.Trigger, 1f); }
        public void SetTrigger(int id) { SetParam(id, null, ParamKind.Trigger, 1f); }
        public void ResetTrigger(string name) { SetParam(StringToHash(name), name, ParamKind.Trigger, 0f); }
        public void ResetTrigger(int id) { SetParam(id, null, ParamKind.Trigger, 0f); }
        public void SetInteger(string name, int value) { SetParam(StringToHash(name), name, ParamKind.Int, value); }
        public void SetInteger(int id, int value) { SetParam(id, null, ParamKind.Int, value); }
        public void SetFloat(string name, float value) { SetParam(StringToHash(name), name, ParamKind.Float, value); }
        public void SetFloat(int id, float value) { SetParam(id, null, ParamKind.Float, value); }
        public bool GetBool(string name) { return GetParam(StringToHash(name), name, ParamKind.Bool) != 0f; }
        public bool GetBool(int id) { return GetParam(id, null, ParamKind.Bool) != 0f; }
        public int GetInteger(string name) { return (int)GetParam(StringToHash(name), name, ParamKind.Int); }
        public int GetInteger(int id) { return (int)GetParam(id, null, ParamKind.Int); }
        public float GetFloat(string name) { return GetParam(StringToHash(name), name, ParamKind.Float); }
        public float GetFloat(int id) { return GetParam(id, null, ParamKind.Float); }

        enum ParamKind
        {
            Bool,
            Trigger,
            Int,
            Float
        }

        static bool Compatible(AnimatorControllerParameterType type, ParamKind kind)
        {
            switch (kind)
            {
                case ParamKind.Bool:
                case ParamKind.Trigger:
                    return type == AnimatorControllerParameterType.Bool || type == AnimatorControllerParameterType.Trigger;
                case ParamKind.Int:
                    return type == AnimatorControllerParameterType.Int;
                default:
                    return type == AnimatorControllerParameterType.Float;
            }
        }

        void SetParam(int id, string name, ParamKind kind, float value)
        {
            Runtime rt = GetRuntime();
            Param p;
            if (!rt.parameters.TryGetValue(id, out p))
            {
                if (_controller != null)
                {
                    rt.WarnOnce("Parameter '" + (name ?? "Hash " + id) + "' does not exist.");
                    return;
                }
                AnimatorControllerParameterType type = kind == ParamKind.Bool ? AnimatorControllerParameterType.Bool
                    : kind == ParamKind.Trigger ? AnimatorControllerParameterType.Trigger
                    : kind == ParamKind.Int ? AnimatorControllerParameterType.Int : AnimatorControllerParameterType.Float;
                p = new Param { type = type };
                rt.parameters[id] = p;
            }
            if (!Compatible(p.type, kind))
            {
                rt.WarnOnce("Parameter type '" + kind + "' does not match parameter '" + (name ?? "Hash " + id) + "' of type " + p.type + ".");
                return;
            }
            p.value = value;
        }

        float GetParam(int id, string name, ParamKind kind)
        {
            Runtime rt = GetRuntime();
            Param p;
            if (!rt.parameters.TryGetValue(id, out p))
            {
                if (_controller != null)
                {
                    rt.WarnOnce("Parameter '" + (name ?? "Hash " + id) + "' does not exist.");
                }
                return 0f;
            }
            if (!Compatible(p.type, kind))
            {
                rt.WarnOnce("Parameter type '" + kind + "' does not match parameter '" + (name ?? "Hash " + id) + "' of type " + p.type + ".");
                return 0f;
            }
            return p.value;
        }

        // ---- state queries ----

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Runtime rt = GetRuntime();
            return layerIndex == 0 && rt.current != null ? rt.current.Info : new AnimatorStateInfo();
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            Runtime rt = GetRuntime();
            return layerIndex == 0 && rt.next != null ? rt.next.Info : new AnimatorStateInfo();
        }

        public bool IsInTransition(int layerIndex)
        {
            return layerIndex == 0 && GetRuntime().next != null;
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (StateMachineBehaviour b in GetRuntime().allBehaviours)
            {
                if (b is T)
                {
                    return (T)b;
                }
            }
            return null;
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> found = new List<T>();
            foreach (StateMachineBehaviour b in GetRuntime().allBehaviours)
            {
                if (b is T)
                {
                    found.Add((T)b);
                }
            }
            return found.ToArray();
        }

        // ---- direct control ----

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            QueueJump(_controller != null ? _controller.FindState(stateName) : null, stateName, normalizedTime, -1f, false);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            QueueJump(_controller != null ? _controller.FindState(stateNameHash) : null, "Hash " + stateNameHash, normalizedTime, -1f, false);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            QueueJump(_controller != null ? _controller.FindState(stateName) : null, stateName, normalizedTimeOffset, normalizedTransitionDuration, false);
        }

        public void CrossFade(int stateNameHash, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            QueueJump(_controller != null ? _controller.FindState(stateNameHash) : null, "Hash " + stateNameHash, normalizedTimeOffset, normalizedTransitionDuration, false);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
        {
            State s = _controller != null ? _controller.FindState(stateName) : null;
            QueueJump(s, stateName, s != null ? fixedTimeOffset / s.Length : 0f, fixedTransitionDuration, true);
        }

        void QueueJump(State state, string what, float normalizedTime, float duration, bool fixedDuration)
        {
            Runtime rt = GetRuntime();
            if (state == null)
            {
                rt.WarnOnce("Animator.Play/CrossFade: state could not be found: " + what);
                return;
            }
            rt.pendingJump = new Jump { state = state, normalizedTime = normalizedTime, duration = duration, fixedDuration = fixedDuration };
        }

        public void Rebind()
        {
            s_runtimes.Remove(this);
        }

        public void Update(float deltaTime)
        {
            Step(deltaTime * _speed);
        }

        // Unity restarts an Animator from its default state and default parameters when it is disabled.
        internal override void EngineDisable()
        {
            s_runtimes.Remove(this);
        }

        // ---- runtime ----

        static ConditionalWeakTable<Animator, Runtime> s_runtimes = new ConditionalWeakTable<Animator, Runtime>();

        internal static void ResetAll()
        {
            s_runtimes = new ConditionalWeakTable<Animator, Runtime>();
        }

        sealed class Param
        {
            public AnimatorControllerParameterType type;
            public float value;
        }

        sealed class Jump
        {
            public State state;
            public float normalizedTime;
            public float duration;
            public bool fixedDuration;
        }

        sealed class Playing
        {
            public State state;
            public float time;
            public bool firstAdvance = true;
            public bool enterPending;
            public float Normalized { get { return time / state.Length; } }
            public AnimatorStateInfo Info { get { return new AnimatorStateInfo(state, Normalized); } }
        }

        sealed class Runtime
        {
            public RuntimeAnimatorController controller;
            public readonly Dictionary<int, Param> parameters = new Dictionary<int, Param>();
            public readonly Dictionary<State, List<StateMachineBehaviour>> stateBehaviours = new Dictionary<State, List<StateMachineBehaviour>>();
            public readonly Dictionary<Machine, List<StateMachineBehaviour>> machineBehaviours = new Dictionary<Machine, List<StateMachineBehaviour>>();
            public readonly List<StateMachineBehaviour> allBehaviours = new List<StateMachineBehaviour>();
            public readonly List<Machine> pendingMachineEnters = new List<Machine>();
            public readonly HashSet<string> warned = new HashSet<string>();
            public Playing current;
            public Playing next;
            public float transitionElapsed;
            public float transitionDuration;
            public Jump pendingJump;
            public string startTarget;

            public void WarnOnce(string message)
            {
                if (warned.Add(message))
                {
                    Debug.LogWarning(message);
                }
            }
        }

        bool IsStale(Runtime rt)
        {
            Runtime live;
            return !s_runtimes.TryGetValue(this, out live) || live != rt || rt.controller != _controller;
        }

        Runtime GetRuntime()
        {
            Runtime rt;
            if (s_runtimes.TryGetValue(this, out rt) && rt.controller == _controller)
            {
                return rt;
            }
            rt = new Runtime { controller = _controller };
            s_runtimes.AddOrUpdate(this, rt);
            if (_controller == null)
            {
                return rt;
            }
            foreach (AnimatorControllerParameter p in _controller.parameters)
            {
                float v = p.type == AnimatorControllerParameterType.Float ? p.defaultFloat
                    : p.type == AnimatorControllerParameterType.Int ? p.defaultInt
                    : p.defaultBool ? 1f : 0f;
                rt.parameters[StringToHash(p.name)] = new Param { type = p.type, value = v };
            }
            foreach (Machine m in _controller.machineOrder)
            {
                rt.machineBehaviours[m] = MakeBehaviours(m.behaviours, rt);
            }
            foreach (State s in _controller.states)
            {
                rt.stateBehaviours[s] = MakeBehaviours(s.behaviours, rt);
            }
            rt.startTarget = _controller.Root.DefaultState ?? RuntimeAnimatorController.LayerName;
            State start = ResolveTarget(rt, rt.startTarget, rt.pendingMachineEnters, false);
            if (start != null)
            {
                rt.current = new Playing { state = start, enterPending = true };
            }
            return rt;
        }

        static List<StateMachineBehaviour> MakeBehaviours(List<Func<StateMachineBehaviour>> factories, Runtime rt)
        {
            List<StateMachineBehaviour> list = new List<StateMachineBehaviour>();
            foreach (Func<StateMachineBehaviour> f in factories)
            {
                StateMachineBehaviour b = f();
                list.Add(b);
                rt.allBehaviours.Add(b);
            }
            return list;
        }

        // A state name/path gives that state; a machine path goes through the machine's entry. With enterMachines, the
        // OnStateMachineEnter callbacks run before the entry transitions choose, so they can set the parameters used.
        State ResolveTarget(Runtime rt, string target, List<Machine> entered, bool enterMachines)
        {
            Machine m = _controller.FindMachine(target);
            State s = m == null ? _controller.FindState(target) : null;
            if (m == null && s == null)
            {
                throw new InvalidOperationException("Animator controller " + _controller.name + " has no state or machine '" + target + "'");
            }
            while (m != null)
            {
                entered.Add(m);
                if (enterMachines)
                {
                    MachineCallback(rt, m, true);
                }
                string pick = null;
                foreach (Transition t in m.entryTransitions)
                {
                    if (ConditionsHold(rt, t))
                    {
                        ConsumeTriggers(rt, t);
                        pick = t.To;
                        break;
                    }
                }
                pick = pick ?? m.DefaultState;
                if (pick == null)
                {
                    if (m.firstState == null)
                    {
                        throw new InvalidOperationException("Animator controller " + _controller.name + ": machine " + m.FullPath + " has no states");
                    }
                    return m.firstState;
                }
                Machine inner = _controller.FindMachine(pick);
                if (inner == null)
                {
                    s = _controller.FindState(pick);
                    if (s == null)
                    {
                        throw new InvalidOperationException("Animator controller " + _controller.name + " has no state or machine '" + pick + "'");
                    }
                }
                m = inner;
            }
            return s;
        }

        static bool ConditionsHold(Runtime rt, Transition t)
        {
            foreach (AnimatorCondition c in t.conditions)
            {
                Param p;
                if (!rt.parameters.TryGetValue(StringToHash(c.parameter), out p))
                {
                    rt.WarnOnce("Parameter '" + c.parameter + "' used by a transition does not exist.");
                    return false;
                }
                bool ok;
                switch (c.mode)
                {
                    case AnimatorConditionMode.If: ok = p.value != 0f; break;
                    case AnimatorConditionMode.IfNot: ok = p.value == 0f; break;
                    case AnimatorConditionMode.Greater: ok = p.value > c.threshold; break;
                    case AnimatorConditionMode.Less: ok = p.value < c.threshold; break;
                    case AnimatorConditionMode.Equals: ok = p.value == c.threshold; break;
                    default: ok = p.value != c.threshold; break;
                }
                if (!ok)
                {
                    return false;
                }
            }
            return true;
        }

        static void ConsumeTriggers(Runtime rt, Transition t)
        {
            foreach (AnimatorCondition c in t.conditions)
            {
                Param p;
                if (rt.parameters.TryGetValue(StringToHash(c.parameter), out p) && p.type == AnimatorControllerParameterType.Trigger)
                {
                    p.value = 0f;
                }
            }
        }

        static bool ExitTimeReached(float exitTime, Playing play, float previous)
        {
            float now = play.Normalized;
            if (exitTime >= 1f || !play.state.Loop)
            {
                return now >= exitTime;
            }
            if (now - (float)Math.Floor(now) >= exitTime)
            {
                return true;
            }
            // A step that wrapped past the exit point of a loop also counts.
            return Math.Floor(now - exitTime) > Math.Floor(previous - exitTime);
        }

        // ---- callbacks ----

        IEnumerable<StateMachineBehaviour> BehavioursOf(Runtime rt, State s)
        {
            List<Machine> chain = new List<Machine>();
            for (Machine m = s.machine; m != null; m = m.parent)
            {
                chain.Insert(0, m);
            }
            foreach (Machine m in chain)
            {
                foreach (StateMachineBehaviour b in rt.machineBehaviours[m])
                {
                    yield return b;
                }
            }
            foreach (StateMachineBehaviour b in rt.stateBehaviours[s])
            {
                yield return b;
            }
        }

        void StateCallback(Runtime rt, Playing play, int kind)
        {
            AnimatorStateInfo info = play.Info;
            foreach (StateMachineBehaviour b in new List<StateMachineBehaviour>(BehavioursOf(rt, play.state)))
            {
                try
                {
                    if (kind == 0)
                    {
                        b.OnStateEnter(this, info, 0);
                    }
                    else if (kind == 1)
                    {
                        b.OnStateUpdate(this, info, 0);
                    }
                    else
                    {
                        b.OnStateExit(this, info, 0);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        void MachineCallback(Runtime rt, Machine m, bool enter)
        {
            foreach (StateMachineBehaviour b in rt.machineBehaviours[m].ToArray())
            {
                try
                {
                    if (enter)
                    {
                        b.OnStateMachineEnter(this, m.pathHash);
                    }
                    else
                    {
                        b.OnStateMachineExit(this, m.pathHash);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        void FireEvents(Playing play, float previous)
        {
            float now = play.Normalized;
            bool first = play.firstAdvance;
            play.firstAdvance = false;
            foreach (RuntimeAnimatorController.AnimEvent e in play.state.events.ToArray())
            {
                int loops = play.state.Loop ? (int)Math.Floor(now) - (int)Math.Floor(previous) + 1 : 1;
                float baseLoop = play.state.Loop ? (float)Math.Floor(previous) : 0f;
                for (int k = 0; k < loops; k++)
                {
                    float at = baseLoop + k + e.time;
                    if ((at > previous || (first && at == previous)) && at <= now)
                    {
                        SendEvent(e);
                    }
                }
            }
        }

        void SendEvent(RuntimeAnimatorController.AnimEvent e)
        {
            if (this == null || gameObject == null)
            {
                return;
            }
            try
            {
                if (e.argument == null)
                {
                    gameObject.SendMessage(e.method, SendMessageOptions.RequireReceiver);
                }
                else
                {
                    gameObject.SendMessage(e.method, e.argument, SendMessageOptions.RequireReceiver);
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        // ---- the step ----

        internal void Step(float dt)
        {
            Runtime rt = GetRuntime();
            if (rt.controller == null || rt.current == null)
            {
                return;
            }
            if (rt.pendingMachineEnters.Count > 0)
            {
                // First step from a default machine: its OnStateMachineEnter may set what its entry chooses.
                foreach (Machine m in rt.pendingMachineEnters)
                {
                    MachineCallback(rt, m, true);
                }
                rt.pendingMachineEnters.Clear();
                if (IsStale(rt))
                {
                    return;
                }
                if (rt.current.enterPending)
                {
                    rt.current.state = ResolveTarget(rt, rt.startTarget, new List<Machine>(), false);
                }
            }
            List<Playing> enteredNow = new List<Playing>();
            Playing jumped = ApplyJump(rt);
            if (jumped != null)
            {
                enteredNow.Add(jumped);
            }
            foreach (Playing p in new[] { rt.current, rt.next })
            {
                if (p != null && p.enterPending)
                {
                    p.enterPending = false;
                    enteredNow.Add(p);
                    StateCallback(rt, p, 0);
                }
            }
            if (IsStale(rt) || rt.current == null)
            {
                return;
            }

            Playing cur = rt.current;
            float prevCur = cur.Normalized;
            cur.time += dt * cur.state.Speed;
            float prevNext = 0f;
            if (rt.next != null)
            {
                prevNext = rt.next.Normalized;
                rt.next.time += dt * rt.next.state.Speed;
                rt.transitionElapsed += dt;
            }
            FireEvents(cur, prevCur);
            if (rt.next != null)
            {
                FireEvents(rt.next, prevNext);
            }
            if (IsStale(rt))
            {
                return;
            }

            Playing exited = null;
            if (rt.next != null)
            {
                if (rt.transitionElapsed >= rt.transitionDuration)
                {
                    exited = Finish(rt);
                }
            }
            else
            {
                Transition t = FindTransition(rt, cur, prevCur);
                if (t != null)
                {
                    Playing started = Begin(rt, t);
                    if (started != null)
                    {
                        enteredNow.Add(started);
                        if (rt.transitionDuration <= 0f)
                        {
                            exited = Finish(rt);
                        }
                    }
                }
            }
            if (IsStale(rt))
            {
                return;
            }
            foreach (Playing p in new[] { rt.current, rt.next })
            {
                if (p != null && p != exited && !enteredNow.Contains(p))
                {
                    StateCallback(rt, p, 1);
                }
            }
        }

        Transition FindTransition(Runtime rt, Playing cur, float prevCur)
        {
            foreach (Transition t in rt.controller.anyStateTransitions)
            {
                if (!t.CanTransitionToSelf && TargetsCurrent(rt, t.To, cur.state))
                {
                    continue;
                }
                if (Allowed(rt, t, cur, prevCur))
                {
                    return t;
                }
            }
            foreach (Transition t in cur.state.transitions)
            {
                if (Allowed(rt, t, cur, prevCur))
                {
                    return t;
                }
            }
            return null;
        }

        bool TargetsCurrent(Runtime rt, string to, State current)
        {
            Machine m = rt.controller.FindMachine(to);
            if (m != null)
            {
                return m.Contains(current);
            }
            return rt.controller.FindState(to) == current;
        }

        static bool Allowed(Runtime rt, Transition t, Playing cur, float prevCur)
        {
            if (t.ExitTime.HasValue && !ExitTimeReached(t.ExitTime.Value, cur, prevCur))
            {
                return false;
            }
            return ConditionsHold(rt, t);
        }

        Playing Begin(Runtime rt, Transition t)
        {
            ConsumeTriggers(rt, t);
            State target = ResolveTarget(rt, t.To, new List<Machine>(), true);
            if (IsStale(rt))
            {
                return null;
            }
            float duration = t.FixedDuration ? t.Duration : t.Duration * rt.current.state.Length;
            return StartNext(rt, target, t.Offset * target.Length, duration);
        }

        Playing StartNext(Runtime rt, State target, float startTime, float duration)
        {
            rt.next = new Playing { state = target, time = startTime };
            rt.transitionElapsed = 0f;
            rt.transitionDuration = duration;
            StateCallback(rt, rt.next, 0);
            return rt.next;
        }

        Playing Finish(Runtime rt)
        {
            Playing old = rt.current;
            rt.current = rt.next;
            rt.next = null;
            rt.transitionElapsed = 0f;
            rt.transitionDuration = 0f;
            StateCallback(rt, old, 2);
            for (Machine m = old.state.machine; m != null; m = m.parent)
            {
                if (!m.Contains(rt.current.state))
                {
                    MachineCallback(rt, m, false);
                }
            }
            return old;
        }

        Playing ApplyJump(Runtime rt)
        {
            Jump j = rt.pendingJump;
            if (j == null)
            {
                return null;
            }
            rt.pendingJump = null;
            float start = float.IsNegativeInfinity(j.normalizedTime) ? 0f : j.normalizedTime * j.state.Length;
            if (rt.next != null)
            {
                Finish(rt);
            }
            if (j.duration > 0f)
            {
                return StartNext(rt, j.state, start, j.fixedDuration ? j.duration : j.duration * rt.current.state.Length);
            }
            if (j.state == rt.current.state)
            {
                if (!float.IsNegativeInfinity(j.normalizedTime))
                {
                    rt.current.time = start;
                    rt.current.firstAdvance = true;
                }
                return null;
            }
            Playing entered = StartNext(rt, j.state, start, 0f);
            Finish(rt);
            return entered;
        }
    }

    internal static partial class EngineHooks
    {
        static partial void AnimatorStep()
        {
            float dt = Time.deltaTime;
            foreach (Animator a in Object.FindObjectsOfType<Animator>())
            {
                if (a != null && a.enabled && a.gameObject.activeInHierarchy)
                {
                    a.Step(dt * a.speed);
                }
            }
        }

        static partial void ResetAnim()
        {
            Animator.ResetAll();
        }
    }
}
