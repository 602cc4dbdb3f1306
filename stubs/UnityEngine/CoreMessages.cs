// Stand-in for the engine's script messaging (engine not available here): finds Awake/Update/... and SendMessage targets
// by reflection whatever their access, caches them per type, and logs a script's exception the way Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Finds script methods by name through reflection, from the script's class up to but not
    /// including Object, counting non-public ones and letting an override hide its base; lookups
    /// are cached per type and name until ClearCache. Lifecycle calls, message sends and Invoke
    /// share this lookup. They log an exception the called method throws instead of passing it on,
    /// and start a returned IEnumerator as a coroutine, for sends and Invoke only while the
    /// behaviour is not destroyed and its object is active. A send prefers a one-parameter method
    /// that accepts the value, then a parameterless one, then the first found.
    /// </summary>
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo> s_NoArg = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<(Type, string), List<MethodInfo>> s_Named = new Dictionary<(Type, string), List<MethodInfo>>();

        internal static void ClearCache()
        {
            s_NoArg.Clear();
            s_Named.Clear();
        }

        // All methods of that name with at most one parameter, most derived class first.
        private static List<MethodInfo> Named(Type type, string name)
        {
            (Type, string) key = (type, name);
            List<MethodInfo> list;
            if (s_Named.TryGetValue(key, out list))
            {
                return list;
            }
            list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                    {
                        list.Add(m);
                    }
                }
            }
            s_Named[key] = list;
            return list;
        }

        internal static MethodInfo NoArg(Type type, string name)
        {
            (Type, string) key = (type, name);
            MethodInfo found;
            if (s_NoArg.TryGetValue(key, out found))
            {
                return found;
            }
            found = Named(type, name).Find(m => m.GetParameters().Length == 0);
            s_NoArg[key] = found;
            return found;
        }

        internal static MethodInfo FindCoroutineMethod(Type type, string name)
        {
            return Named(type, name).Find(m => typeof(IEnumerator).IsAssignableFrom(m.ReturnType));
        }

        internal static object ConvertArg(object value, Type paramType)
        {
            if (value == null)
            {
                return paramType.IsValueType ? Activator.CreateInstance(paramType) : null;
            }
            if (paramType.IsInstanceOfType(value))
            {
                return value;
            }
            try
            {
                if (paramType.IsEnum)
                {
                    return Enum.ToObject(paramType, value);
                }
                return Convert.ChangeType(value, paramType, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return value;
            }
        }

        private static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // Awake, Start, Update...: a method without parameters; a Start that is a coroutine runs as one.
        internal static void CallLifecycle(object target, string name)
        {
            MethodInfo m = NoArg(target.GetType(), name);
            if (m == null)
            {
                return;
            }
            object result = Call(target, m, null);
            IEnumerator routine = result as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            if (routine != null && mb != null)
            {
                Coroutines.Start(mb, routine, name);
            }
        }

        internal static bool SendToBehaviour(MonoBehaviour mb, string name, object value)
        {
            List<MethodInfo> list = Named(mb.GetType(), name);
            if (list.Count == 0)
            {
                return false;
            }
            MethodInfo pick = null;
            if (value != null)
            {
                pick = list.Find(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            }
            if (pick == null)
            {
                pick = list.Find(m => m.GetParameters().Length == 0);
            }
            if (pick == null)
            {
                pick = list[0];
            }
            object[] args = pick.GetParameters().Length == 0 ? null : new object[] { ConvertArg(value, pick.GetParameters()[0].ParameterType) };
            object result = Call(mb, pick, args);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && !mb._destroyed && mb._gameObject.activeInHierarchy)
            {
                Coroutines.Start(mb, routine, name);
            }
            return true;
        }

        internal static bool SendToObject(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go._components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb._destroyed)
                {
                    received |= SendToBehaviour(mb, name, value);
                }
            }
            return received;
        }

        internal static void InvokeByName(MonoBehaviour mb, string name)
        {
            MethodInfo m = NoArg(mb.GetType(), name);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            object result = Call(mb, m, null);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && !mb._destroyed && mb._gameObject.activeInHierarchy)
            {
                Coroutines.Start(mb, routine, name);
            }
        }
    }
}
