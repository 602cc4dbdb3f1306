// Stand-in for UnityEngine's GameObject (engine not available here): components, activation, tags, lookups and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal bool _dontDestroy;
        private string _tag = "Untagged";
        private int _layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            _isAsset = Engine.AssetDepth > 0;
            Engine.RegisterObject(this);
            Transform t = new Transform();
            AttachComponent(t);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        // A GameObject with no Transform yet, for Instantiate: the copier attaches one of the original's type.
        internal GameObject(string name, bool raw)
        {
            this.name = name;
            _isAsset = Engine.AssetDepth > 0;
            Engine.RegisterObject(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return _tag; }
            // Any string is accepted here, and null becomes "Untagged". Unity reports an error for
            // a tag that is not defined in the Tag Manager.
            set { _tag = value ?? "Untagged"; }
        }

        public int layer
        {
            get { return _layer; }
            // Any int is stored here. Unity rejects a layer outside 0 to 31 with an error.
            set { _layer = value; }
        }

        public bool isStatic { get; set; }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || _destroyed)
                {
                    return false;
                }
                Transform p = _transform != null ? _transform._parent : null;
                return p == null || p._gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            Engine.RefreshHierarchy(this);
        }

        public bool CompareTag(string tag)
        {
            // Plain string equality in this stub, so a tag that is not defined simply gives false.
            // Unity reports an error for such a tag.
            return _tag == tag;
        }

        // Puts a component on the object: registers it, then Awake/OnEnable unless deferred (scene build, Instantiate, asset).
        internal void AttachComponent(Component c)
        {
            c._gameObject = this;
            Transform t = c as Transform;
            if (t != null)
            {
                _transform = t;
                _components.Insert(0, t);
            }
            else
            {
                _components.Add(c);
            }
            Engine.RegisterComponent(c);
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (rt != null && rt != componentType && GetComponent(rt) == null)
                    {
                        AddComponent(rt);
                    }
                }
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (_transform != null && _transform.GetType() == componentType)
                {
                    return _transform;
                }
                return ReplaceTransform(componentType);
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            Engine.ActivateNew(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private Transform ReplaceTransform(Type type)
        {
            Transform old = _transform;
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t._gameObject = this;
            if (old != null)
            {
                t._localPosition = old._localPosition;
                t._localRotation = old._localRotation;
                t._localScale = old._localScale;
                t._parent = old._parent;
                t._children.AddRange(old._children);
                foreach (Transform child in t._children)
                {
                    child._parent = t;
                }
                if (t._parent != null)
                {
                    int i = t._parent._children.IndexOf(old);
                    t._parent._children[i] = t;
                }
                _components.Remove(old);
                Engine.UnregisterComponent(old);
                old._destroyed = true;
            }
            AttachComponent(t);
            Engine.ActivateNew(t);
            return t;
        }

        private static bool Matches(Component c, Type type)
        {
            return !c._destroyed && type.IsInstanceOfType(c);
        }

        private static bool MatchesName(Component c, string type)
        {
            return !c._destroyed && (c.GetType().Name == type || c.GetType().FullName == type);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (Matches(c, type))
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// A T that is neither a Component type nor an interface just finds nothing here. Unity
        /// throws an ArgumentException for such a T.
        /// </summary>
        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in _components)
            {
                if (MatchesName(c, type))
                {
                    return c;
                }
            }
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            return _components.FindAll(c => Matches(c, type)).ToArray();
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in _components)
            {
                if (Matches(c, typeof(T)))
                {
                    results.Add((T)(object)c);
                }
            }
        }

        // Depth-first: the object itself, then each child's subtree in sibling order.
        private void CollectInChildren(Type type, bool includeInactive, List<Component> results, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in _components)
            {
                if (Matches(c, type))
                {
                    results.Add(c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in _transform._children.ToArray())
            {
                child._gameObject.CollectInChildren(type, includeInactive, results, firstOnly);
                if (firstOnly && results.Count > 0)
                {
                    return;
                }
            }
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(type, includeInactive, list, true);
            return list.Count > 0 ? list[0] : null;
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T), false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(type, includeInactive, list, false);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, list, false);
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                result[i] = (T)(object)list[i];
            }
            return result;
        }

        private List<Component> CollectInParent(Type type, bool includeInactive, bool firstOnly)
        {
            List<Component> list = new List<Component>();
            for (Transform t = _transform; t != null; t = t._parent)
            {
                GameObject go = t._gameObject;
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go._components)
                {
                    if (Matches(c, type))
                    {
                        list.Add(c);
                        if (firstOnly)
                        {
                            return list;
                        }
                    }
                }
            }
            return list;
        }

        public Component GetComponentInParent(Type type)
        {
            List<Component> list = CollectInParent(type, false, true);
            return list.Count > 0 ? list[0] : null;
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            List<Component> list = CollectInParent(typeof(T), includeInactive, true);
            return list.Count > 0 ? (T)(object)list[0] : default(T);
        }

        public Component[] GetComponentsInParent(Type type)
        {
            return GetComponentsInParent(type, false);
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            return CollectInParent(type, includeInactive, false).ToArray();
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<Component> list = CollectInParent(typeof(T), includeInactive, false);
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                result[i] = (T)(object)list[i];
            }
            return result;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = activeInHierarchy && Messages.SendToObject(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessageUpwards(string methodName)
        {
            SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        }

        /// <summary>
        /// GameObject in Unity also has SendMessageUpwards(string, SendMessageOptions), but this
        /// stub does not. A call with options binds to (string, object), so the options become the
        /// message value and RequireReceiver applies.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (t._gameObject.activeInHierarchy)
                {
                    received |= Messages.SendToObject(t._gameObject, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in Engine.Hierarchy(this))
            {
                if (go.activeInHierarchy)
                {
                    received |= Messages.SendToObject(go, methodName, parameter);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        // Active scene objects only; "a/b" matches an object b whose parent is a ("/a/b": a is a root).
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] parts = (rooted ? name.Substring(1) : name).Split('/');
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
                {
                    continue;
                }
                Transform t = go._transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t._parent;
                    if (t == null || t._gameObject.name != parts[i])
                    {
                        ok = false;
                        break;
                    }
                }
                if (ok && rooted && t._parent != null)
                {
                    ok = false;
                }
                if (ok)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// These tag searches just compare strings, so a tag that is not defined finds nothing.
        /// Unity reports an error for such a tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.activeInHierarchy && go._tag == tag)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.activeInHierarchy && go._tag == tag)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }
    }
}
