// Stand-in for the engine's player loop (engine not available here): the registry of scene objects, Awake/OnEnable/Start/
// OnDisable/OnDestroy bookkeeping, deferred destroys, scene loading and one frame in Unity's order.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Frames run only when the host calls Step, and each message walks the Components list in
    /// creation order, so scripts are called in the order their components were made. While a scene
    /// builds, BeginDefer holds new components back and EndDefer wakes them in one batch; outside a
    /// build, ActivateNew handles each new component on its own. A destroyed object is only flagged
    /// at first and leaves the lists in Compact, at the end of a frame or of a scene load.
    /// </summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<MonoBehaviour> PendingStart = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> Invokers = new List<MonoBehaviour>();
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        private static readonly List<KeyValuePair<Object, double>> PendingDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<AsyncOperation> PendingOps = new List<AsyncOperation>();
        private static List<Component> DeferList = new List<Component>();

        internal static int AssetDepth;
        internal static int DeferDepth;
        internal static string PendingLoad;
        internal static string LoadedLevelName = "";
        private static bool s_Dirty;

        internal static void ResetAll()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go._destroyed && go._transform != null && go._transform._parent == null)
                {
                    DestroyHierarchy(go, true);
                }
            }
            Objects.Clear();
            Components.Clear();
            PendingStart.Clear();
            Invokers.Clear();
            Scenes.Clear();
            Assets.Clear();
            PendingDestroys.Clear();
            PendingOps.Clear();
            DeferList = new List<Component>();
            AssetDepth = 0;
            DeferDepth = 0;
            PendingLoad = null;
            LoadedLevelName = "";
            s_Dirty = false;
            Coroutines.Clear();
            Messages.ClearCache();
            DropStaticSubscriptions();
        }

        // The scripts' static events lose the subscriptions of the objects just dropped, as their OnDestroy would do.
        private static void DropStaticSubscriptions()
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!Array.Exists(a.GetReferencedAssemblies(), n => n.Name == "UnityEngine"))
                {
                    continue;
                }
                foreach (Type t in a.GetTypes())
                {
                    foreach (FieldInfo f in t.IsGenericTypeDefinition ? new FieldInfo[0] : t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Delegate d = typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsLiteral && !f.IsInitOnly ? (Delegate)f.GetValue(null) : null;
                        if (d != null)
                        {
                            f.SetValue(null, Delegate.Combine(Array.FindAll(d.GetInvocationList(), c => !(c.Target is Object))));
                        }
                    }
                }
            }
        }

        internal static void RegisterObject(GameObject go)
        {
            if (!go._isAsset)
            {
                Objects.Add(go);
            }
        }

        internal static void RegisterComponent(Component c)
        {
            if (c._gameObject._isAsset)
            {
                return;
            }
            Components.Add(c);
            if (DeferDepth > 0)
            {
                c._deferred = true;
                DeferList.Add(c);
            }
        }

        internal static void UnregisterComponent(Component c)
        {
            s_Dirty = true;
        }

        internal static void BeginDefer()
        {
            DeferDepth++;
        }

        internal static void EndDefer()
        {
            DeferDepth--;
            if (DeferDepth > 0)
            {
                return;
            }
            List<Component> list = DeferList;
            DeferList = new List<Component>();
            foreach (Component c in list)
            {
                c._deferred = false;
            }
            ProcessBatch(list);
        }

        internal static void ActivateNew(Component c)
        {
            if (c._gameObject._isAsset || c._deferred)
            {
                return;
            }
            ProcessBatch(new List<Component> { c });
        }

        internal static void RefreshComponent(Component c)
        {
            if (c._destroyed || c._deferred || c._gameObject == null || c._gameObject._isAsset)
            {
                return;
            }
            if (!c._awoken)
            {
                ProcessBatch(new List<Component> { c });
                return;
            }
            UpdateEnable(c);
        }

        internal static void RefreshHierarchy(GameObject root)
        {
            if (root._isAsset || root._destroyed)
            {
                return;
            }
            List<Component> list = new List<Component>();
            foreach (GameObject go in Hierarchy(root))
            {
                list.AddRange(go._components);
            }
            ProcessBatch(list);
        }

        // Awake for every component whose object is active (in order), then OnEnable/OnDisable to match the current state.
        private static void ProcessBatch(List<Component> list)
        {
            foreach (Component c in list)
            {
                if (!c._destroyed && !c._deferred && !c._awoken && c._gameObject.activeInHierarchy)
                {
                    c._awoken = true;
                    try
                    {
                        c.EngineAwake();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                    if (c is MonoBehaviour)
                    {
                        Messages.CallLifecycle(c, "Awake");
                    }
                }
            }
            // Awake has run for the whole batch before any OnEnable here, so a scene's objects all
            // wake first; Unity instead calls each script's OnEnable right after its own Awake.
            foreach (Component c in list)
            {
                if (!c._destroyed && !c._deferred)
                {
                    UpdateEnable(c);
                }
            }
        }

        private static void UpdateEnable(Component c)
        {
            GameObject go = c._gameObject;
            bool active = go.activeInHierarchy;
            bool want = active && c._awoken && c.EnabledFlag && !c._destroyed;
            MonoBehaviour mb = c as MonoBehaviour;
            if (want && !c._enabledState)
            {
                c._enabledState = true;
                if (mb != null && !mb._started)
                {
                    PendingStart.Add(mb);
                }
                try
                {
                    c.EngineEnable();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                if (mb != null)
                {
                    Messages.CallLifecycle(c, "OnEnable");
                }
            }
            else if (!want && c._enabledState)
            {
                c._enabledState = false;
                try
                {
                    c.EngineDisable();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                if (mb != null)
                {
                    Messages.CallLifecycle(c, "OnDisable");
                }
            }
            if (mb != null && !go.activeInHierarchy)
            {
                Coroutines.StopOwner(mb);
            }
        }

        internal static List<GameObject> Hierarchy(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            AddHierarchy(root, list);
            return list;
        }

        private static void AddHierarchy(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            if (go._transform == null)
            {
                return;
            }
            foreach (Transform child in go._transform._children)
            {
                AddHierarchy(child._gameObject, list);
            }
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in Objects)
            {
                if (!go._destroyed)
                {
                    yield return go;
                }
            }
        }

        internal static Object[] FindLive(Type type, bool firstOnly)
        {
            List<Object> result = new List<Object>();
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                foreach (GameObject go in Objects)
                {
                    if (!go._destroyed && go.activeInHierarchy)
                    {
                        result.Add(go);
                        if (firstOnly)
                        {
                            return result.ToArray();
                        }
                    }
                }
                return result.ToArray();
            }
            foreach (Component c in Components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c) && c._gameObject.activeInHierarchy)
                {
                    result.Add(c);
                    if (firstOnly)
                    {
                        break;
                    }
                }
            }
            return result.ToArray();
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            PendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, t)));
        }

        internal static void RunDestroys()
        {
            for (int pass = 0; pass < 16 && PendingDestroys.Count > 0; pass++)
            {
                List<Object> due = new List<Object>();
                for (int i = 0; i < PendingDestroys.Count; i++)
                {
                    if (PendingDestroys[i].Value <= Time.s_Time + 1e-6)
                    {
                        due.Add(PendingDestroys[i].Key);
                        PendingDestroys.RemoveAt(i);
                        i--;
                    }
                }
                if (due.Count == 0)
                {
                    break;
                }
                foreach (Object o in due)
                {
                    if (!o._destroyed)
                    {
                        DestroyNow(o, false);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj, bool immediate)
        {
            if (obj._destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyHierarchy(go, false);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    return;
                }
                DisableForDestroy(c, false);
                FinishDestroy(c, false);
                if (c._gameObject != null)
                {
                    c._gameObject._components.Remove(c);
                }
                c._destroyed = true;
                s_Dirty = true;
                return;
            }
            obj._destroyed = true;
        }

        private static void DestroyHierarchy(GameObject root, bool silent)
        {
            List<GameObject> all = Hierarchy(root);
            List<Component> comps = new List<Component>();
            foreach (GameObject g in all)
            {
                comps.AddRange(g._components);
            }
            foreach (Component c in comps)
            {
                DisableForDestroy(c, silent);
            }
            foreach (Component c in comps)
            {
                FinishDestroy(c, silent);
            }
            Transform t = root._transform;
            if (t != null && t._parent != null)
            {
                t._parent._children.Remove(t);
                t._parent = null;
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g._components)
                {
                    c._destroyed = true;
                }
                g._destroyed = true;
            }
            s_Dirty = true;
        }

        private static void DisableForDestroy(Component c, bool silent)
        {
            if (c._destroyed || !c._enabledState)
            {
                return;
            }
            c._enabledState = false;
            if (silent)
            {
                return;
            }
            try
            {
                c.EngineDisable();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (c is MonoBehaviour)
            {
                Messages.CallLifecycle(c, "OnDisable");
            }
        }

        private static void FinishDestroy(Component c, bool silent)
        {
            if (c._destroyed)
            {
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Coroutines.StopOwner(mb);
                mb.CancelInvoke();
            }
            if (silent)
            {
                return;
            }
            if (mb != null && mb._awoken)
            {
                Messages.CallLifecycle(c, "OnDestroy");
            }
            try
            {
                c.EngineDestroy();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Compact()
        {
            if (!s_Dirty)
            {
                return;
            }
            s_Dirty = false;
            Objects.RemoveAll(o => o._destroyed);
            Components.RemoveAll(c => c._destroyed || c._gameObject == null || c._gameObject._destroyed || !c._gameObject._components.Contains(c));
            Invokers.RemoveAll(m => m._destroyed);
        }

        internal static void AddInvoke(MonoBehaviour mb, string methodName, float time, float repeat)
        {
            if (mb._destroyed)
            {
                return;
            }
            if (mb._invokes == null)
            {
                mb._invokes = new List<InvokeEntry>();
            }
            mb._invokes.Add(new InvokeEntry { methodName = methodName, due = Time.s_Time + Math.Max(0f, time), repeat = repeat });
            if (!Invokers.Contains(mb))
            {
                Invokers.Add(mb);
            }
        }

        private static void RunInvokes()
        {
            foreach (MonoBehaviour mb in Invokers.ToArray())
            {
                if (mb._destroyed || mb._invokes == null)
                {
                    continue;
                }
                foreach (InvokeEntry e in mb._invokes.ToArray())
                {
                    for (int n = 0; n < 64 && !mb._destroyed && mb._invokes.Contains(e) && e.due <= Time.s_Time + 1e-6; n++)
                    {
                        if (e.repeat > 0f)
                        {
                            e.due += e.repeat;
                        }
                        else
                        {
                            mb._invokes.Remove(e);
                        }
                        Messages.InvokeByName(mb, e.methodName);
                    }
                }
            }
            Invokers.RemoveAll(m => m._destroyed || m._invokes == null || m._invokes.Count == 0);
        }

        internal static bool RequestLoad(string name, AsyncOperation op)
        {
            if (name == null || !Scenes.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return false;
            }
            PendingLoad = name;
            if (op != null)
            {
                PendingOps.Add(op);
            }
            return true;
        }

        private static void LoadSceneNow(string name)
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go._destroyed && go._transform._parent == null && !go._dontDestroy)
                {
                    DestroyHierarchy(go, false);
                }
            }
            Compact();
            LoadedLevelName = name;
            Time.s_LevelLoadTime = Time.s_Time;
            Action build;
            if (Scenes.TryGetValue(name, out build))
            {
                BeginDefer();
                try
                {
                    build();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    EndDefer();
                }
            }
        }

        private static void CallAll(string message)
        {
            foreach (Component c in Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb._started && mb._enabledState && !mb._destroyed)
                {
                    Messages.CallLifecycle(mb, message);
                }
            }
        }

        // Sends a message with one argument to the enabled behaviours on active objects (OnApplicationPause and the like).
        internal static void SendToAll(string message, object arg)
        {
            foreach (Component c in Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb._enabledState && !mb._destroyed)
                {
                    Messages.SendToBehaviour(mb, message, arg);
                }
            }
        }

        private static void RunStarts()
        {
            MonoBehaviour[] list = PendingStart.ToArray();
            PendingStart.Clear();
            foreach (MonoBehaviour mb in list)
            {
                if (!mb._destroyed && !mb._started && mb._enabledState)
                {
                    mb._started = true;
                    Messages.CallLifecycle(mb, "Start");
                }
            }
        }

        private static void RunHook(Action hook)
        {
            try
            {
                hook();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Step()
        {
            Time.Advance();
            Input.BeginFrame();
            // Every waiting async operation is marked done in the same step that builds the scene;
            // nothing is spread over several frames as in Unity.
            if (PendingLoad != null)
            {
                string name = PendingLoad;
                PendingLoad = null;
                LoadSceneNow(name);
                foreach (AsyncOperation op in PendingOps)
                {
                    op.m_Done = true;
                }
                PendingOps.Clear();
            }
            RunStarts();
            // Exactly one FixedUpdate round runs per Step whenever time is not paused; Unity runs
            // zero or more rounds a frame to keep pace with elapsed time.
            if (Time.timeScale > 0f)
            {
                CallAll("FixedUpdate");
                RunHook(EngineHooks.RunPhysicsStep);
                Coroutines.RunFixedPhase();
            }
            CallAll("Update");
            RunInvokes();
            Coroutines.RunUpdatePhase();
            RunHook(EngineHooks.RunAnimatorStep);
            CallAll("LateUpdate");
            // OnGUI is called once per frame here; Unity calls it once per GUI event, at least for
            // layout and repaint, so several times a frame.
            CallAll("OnGUI");
            Coroutines.RunEndOfFramePhase();
            RunDestroys();
            Compact();
        }
    }
}
