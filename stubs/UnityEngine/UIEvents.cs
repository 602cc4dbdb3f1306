// Stand-in for UnityEngine.Events (engine not available here): UnityAction delegates and UnityEvent with persistent (host-built) and runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    // Listeners added while the host builds a scene or prefab stand for the inspector's persistent calls: Instantiate copies
    // them (pointed at the copied components) and RemoveListener/RemoveAllListeners leave them. Listeners added by scripts
    // are runtime calls: they belong to this event only and are not copied. Persistent calls run first.
    [Serializable]
    public abstract class UnityEventBase
    {
        private sealed class RuntimeCalls
        {
            internal readonly UnityEventBase owner;
            internal readonly List<Delegate> calls = new List<Delegate>();

            internal RuntimeCalls(UnityEventBase owner)
            {
                this.owner = owner;
            }
        }

        private List<Delegate> _persistent = new List<Delegate>();
        private RuntimeCalls _runtime;

        private static bool Building
        {
            get { return Engine.AssetDepth > 0 || Engine.DeferDepth > 0; }
        }

        // A copy made by Instantiate shares the original's RuntimeCalls object; it gets its own empty one here.
        private List<Delegate> Runtime
        {
            get
            {
                if (_runtime == null || !ReferenceEquals(_runtime.owner, this))
                {
                    _runtime = new RuntimeCalls(this);
                }
                return _runtime.calls;
            }
        }

        internal void Add(Delegate call)
        {
            if (call == null)
            {
                return;
            }
            if (_persistent == null)
            {
                _persistent = new List<Delegate>();
            }
            (Building ? _persistent : Runtime).Add(call);
        }

        // For the engine's own wiring (never persistent).
        internal void AddRuntime(Delegate call)
        {
            if (call != null)
            {
                Runtime.Add(call);
            }
        }

        internal void Remove(Delegate call)
        {
            Runtime.RemoveAll(d => d.Equals(call));
        }

        public void RemoveAllListeners()
        {
            Runtime.Clear();
        }

        public int GetPersistentEventCount()
        {
            return _persistent != null ? _persistent.Count : 0;
        }

        // Listeners added or removed while the event runs take effect from the next Invoke.
        internal Delegate[] Snapshot()
        {
            List<Delegate> all = new List<Delegate>();
            if (_persistent != null)
            {
                all.AddRange(_persistent);
            }
            all.AddRange(Runtime);
            return all.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0, T1>)d)(arg0, arg1);
            }
        }
    }
}
