// Stand-in of the Unity engine: finds a type by name across the player's assemblies (for "$type" in data files and
// the Java classes of Android plug-ins). As the Unity player loads all its assemblies at start, the assemblies the
// loaded ones refer to are loaded before a name is looked up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class TypeLookup
    {
        static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();
        static bool referencesLoaded;

        internal static Type Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (cache)
            {
                if (cache.TryGetValue(name, out Type found)) return found;
                found = Type.GetType(name);
                if (found == null)
                {
                    LoadReferencedAssemblies();
                    var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(TypesOf).ToList();
                    found = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name);
                }
                if (found != null) cache[name] = found;
                return found;
            }
        }

        static IEnumerable<Type> TypesOf(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        static void LoadReferencedAssemblies()
        {
            if (referencesLoaded) return;
            referencesLoaded = true;
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            var pending = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (pending.Count > 0)
                foreach (AssemblyName reference in pending.Dequeue().GetReferencedAssemblies())
                {
                    if (!loaded.Add(reference.Name)) continue;
                    try { pending.Enqueue(Assembly.Load(reference)); }
                    catch (Exception) { }
                }
        }
    }
}
