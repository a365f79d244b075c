using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using Telrotra.Utils.Extensions;

namespace Telrotra.Utils.Reflection
{
    /// <summary>
    /// Type lookups over every assembly loaded in the application domain.
    /// </summary>
    public static class Reflect
    {
        private static readonly object cacheLock = new object();

        /// <summary>
        /// Incremented by every assembly load, so the caches below take in the new assembly's types
        /// the next time they are read.
        /// </summary>
        private static int assemblyVersion;
        private static int cachedVersion = -1;
        private static Type[] allTypes;
        private static readonly Dictionary<Assembly, Type[]> typesByAssembly = new Dictionary<Assembly, Type[]>();
        private static readonly Dictionary<(Type, bool, bool, bool), ReadOnlyCollection<Type>> typesFromCache =
            new Dictionary<(Type, bool, bool, bool), ReadOnlyCollection<Type>>();

        static Reflect()
        {
            AppDomain.CurrentDomain.AssemblyLoad += (sender, args) => Interlocked.Increment(ref assemblyVersion);
        }

        /// <summary>
        /// Every loaded type assignable to <typeparamref name="T"/>, <typeparamref name="T"/>
        /// itself, interfaces, abstract types and generic type definitions included.
        /// </summary>
        public static IEnumerable<Type> AllTypesFrom<T>()
        {
            return AllTypesFrom(typeof(T));
        }

        /// <summary>
        /// Every type assignable to <paramref name="baseType"/> (the base type itself included),
        /// each once. The order is stable: assemblies by name, then types by full name.
        /// </summary>
        /// <param name="assemblies">The assemblies to search; null searches every loaded assembly.</param>
        /// <param name="includeInterfaces">Whether interface types are returned.</param>
        /// <param name="includeAbstract">Whether abstract classes are returned.</param>
        /// <param name="includeGenericTypeDefinitions">Whether open generic type definitions are returned.</param>
        public static IEnumerable<Type> AllTypesFrom(Type baseType, IEnumerable<Assembly> assemblies = null, bool includeInterfaces = true, bool includeAbstract = true, bool includeGenericTypeDefinitions = true)
        {
            lock (cacheLock)
            {
                if (assemblies != null)
                {
                    // The result for an explicit assembly list is not cached.
                    var types = SortedTypesOf(assemblies.Distinct());
                    return Filter(types, baseType, includeInterfaces, includeAbstract, includeGenericTypeDefinitions).ToList().AsReadOnly();
                }

                var all = GetAllTypes();
                var key = (baseType, includeInterfaces, includeAbstract, includeGenericTypeDefinitions);
                if (!typesFromCache.TryGetValue(key, out var result))
                {
                    result = Filter(all, baseType, includeInterfaces, includeAbstract, includeGenericTypeDefinitions).ToList().AsReadOnly();
                    typesFromCache[key] = result;
                }
                return result;
            }
        }

        /// <summary>
        /// Creates an instance of the named type with its parameterless constructor, which may be
        /// non-public. The name is a full name (nested types with "+") or an assembly-qualified
        /// name. Throws a TypeLoadException when no loaded type has that name.
        /// </summary>
        public static object Instantiate(string typeName)
        {
            Type type = typeName.LoadType();
            if (type == null)
            {
                throw new TypeLoadException("No loaded type is named '" + typeName + "'.");
            }
            return Activator.CreateInstance(type, true);
        }

        /// <summary>
        /// True when a loaded type has the given full or assembly-qualified name.
        /// </summary>
        public static bool TypeExists(string typeName)
        {
            return typeName.LoadType() != null;
        }

        /// <summary>
        /// Every field of the type and of its base types, public and non-public, static and
        /// instance, base type fields first.
        /// </summary>
        public static IEnumerable<FieldInfo> GetFieldInfos(Type type)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;

            var hierarchy = new List<Type>();
            for (Type t = type; t != null; t = t.BaseType)
            {
                hierarchy.Insert(0, t);
            }

            var fields = new List<FieldInfo>();
            foreach (Type t in hierarchy)
            {
                fields.AddRange(t.GetFields(flags));
            }
            return fields;
        }

        private static IEnumerable<Type> Filter(IEnumerable<Type> types, Type baseType, bool includeInterfaces, bool includeAbstract, bool includeGenericTypeDefinitions)
        {
            foreach (Type type in types)
            {
                if (!baseType.IsAssignableFrom(type)) continue;
                if (!includeInterfaces && type.IsInterface) continue;
                if (!includeAbstract && type.IsAbstract && !type.IsInterface) continue;
                if (!includeGenericTypeDefinitions && type.IsGenericTypeDefinition) continue;
                yield return type;
            }
        }

        /// <summary>
        /// Must be called under cacheLock. Loading an assembly while the types are gathered
        /// changes the version, and the types are gathered again.
        /// </summary>
        private static Type[] GetAllTypes()
        {
            while (allTypes == null || cachedVersion != Volatile.Read(ref assemblyVersion))
            {
                int version = Volatile.Read(ref assemblyVersion);
                allTypes = SortedTypesOf(AppDomain.CurrentDomain.GetAssemblies());
                cachedVersion = version;
                typesFromCache.Clear();
            }
            return allTypes;
        }

        /// <summary>
        /// Must be called under cacheLock. An assembly's sorted types are kept, so a newly loaded
        /// assembly only adds its own; a dynamic assembly can gain types and is read every time.
        /// </summary>
        private static Type[] SortedTypesOf(IEnumerable<Assembly> assemblies)
        {
            var types = new List<Type>();
            var seen = new HashSet<Type>();
            foreach (Assembly assembly in assemblies.OrderBy(a => a.FullName, StringComparer.Ordinal))
            {
                if (!typesByAssembly.TryGetValue(assembly, out Type[] assemblyTypes))
                {
                    assemblyTypes = LoadableTypes(assembly).OrderBy(t => t.FullName ?? t.Name, StringComparer.Ordinal).ToArray();
                    if (!assembly.IsDynamic) typesByAssembly.Add(assembly, assemblyTypes);
                }
                foreach (Type type in assemblyTypes)
                {
                    if (seen.Add(type)) types.Add(type);
                }
            }
            return types.ToArray();
        }

        /// <summary>
        /// The types of an assembly that can be loaded. Types whose dependencies are missing are
        /// left out, and an assembly that cannot list its types gives none.
        /// </summary>
        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
            catch (Exception)
            {
                return Enumerable.Empty<Type>();
            }
        }
    }
}
