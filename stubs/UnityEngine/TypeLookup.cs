// Stand-in of the Unity engine: finds a type by name across the loaded assemblies (for "$type" in data files).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class TypeLookup
    {
        static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

        internal static Type Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (cache)
            {
                if (cache.TryGetValue(name, out Type found)) return found;
                found = Type.GetType(name);
                if (found == null)
                    foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try { types = assembly.GetTypes(); }
                        catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                        found = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name);
                        if (found != null && found.FullName == name) break;
                    }
                if (found != null) cache[name] = found;
                return found;
            }
        }
    }
}
