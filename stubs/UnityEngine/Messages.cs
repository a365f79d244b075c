// Stand-in of the Unity engine: finds Unity messages by name whatever their access, and calls them as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most derived instance method of that name and parameter count, public or not.</summary>
        internal static MethodInfo Find(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            lock (cache)
            {
                if (cache.TryGetValue(key, out MethodInfo found)) return found;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount);
                    if (found != null) break;
                }
                cache[key] = found;
                return found;
            }
        }

        /// <summary>Sends a message; an exception is logged and the frame goes on, as in Unity.</summary>
        internal static void Call(object target, string name, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), name, args.Length);
            if (method == null) return;
            object result = InvokeLogged(method, target, args);
            // Only Start is run as a coroutine here; Unity also runs other messages, such as
            // OnCollisionEnter, as coroutines when they return IEnumerator.
            if (result is IEnumerator routine && target is MonoBehaviour mb && name == "Start" && mb.gameObject.activeInHierarchy)
                mb.StartCoroutine(routine);
        }

        internal static object Invoke(object target, string name, object value, out bool found)
        {
            MethodInfo method = Find(target.GetType(), name, value == null ? 0 : 1) ?? Find(target.GetType(), name, 1);
            found = method != null;
            if (method == null) return null;
            return InvokeLogged(method, target, method.GetParameters().Length == 1 ? new[] { value } : Array.Empty<object>());
        }

        static object InvokeLogged(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target as Object);
                return null;
            }
        }
    }
}
