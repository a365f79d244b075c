using System;
using System.Reflection;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Logging;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Telrotra.Utils.Extensions
{
    /// <summary>
    /// Turns strings that name a type or a resource into what they name.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Resolves a full type name (nested types with "+") or an assembly-qualified name against
        /// every loaded assembly. When the assembly named in a qualified name is not loaded, the
        /// full name alone is looked up, so a name saved with another assembly name still
        /// resolves. Returns null when no loaded type matches.
        /// </summary>
        public static Type LoadType(this string typeName)
        {
            if (string.IsNullOrWhiteSpace(typeName)) return null;
            typeName = typeName.Trim();

            Type type = TryGetType(typeName);
            if (type != null) return type;

            string fullName = WithoutAssemblyName(typeName);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    type = assembly.GetType(fullName, false);
                }
                catch (Exception)
                {
                    type = null;
                }
                if (type != null) return type;
            }
            return null;
        }

        /// <summary>
        /// Loads the asset at that path under a Resources folder. Null when there is none.
        /// </summary>
        public static T Load<T>(this string resourcePath) where T : Object
        {
            return Resources.Load<T>(resourcePath);
        }

        /// <summary>
        /// Loads the asset that a [GuidResource] GUID names, through the GUID database, each time
        /// it is called. Logs an error and gives null when the GUID does not resolve to a T.
        /// </summary>
        public static T LoadGUID<T>(this string guid) where T : Object
        {
            T asset = GuidDatabaseManager.Instance.Load<T>(guid);
            if (asset == null)
            {
                LogUtil.Error(LogTags.DATA, null, "GUID '" + guid + "' does not resolve to a " + typeof(T).Name + ".");
            }
            return asset;
        }

        /// <summary>
        /// As LoadGUID, for optional references: null, without an error, when the GUID does not
        /// resolve to a T.
        /// </summary>
        public static T LoadGUIDIfAvailable<T>(this string guid) where T : Object
        {
            return GuidDatabaseManager.Instance.Load<T>(guid);
        }

        private static Type TryGetType(string typeName)
        {
            try
            {
                return Type.GetType(typeName, false);
            }
            catch (Exception)
            {
                // A malformed name or an assembly that fails to load counts as unresolved.
                return null;
            }
        }

        /// <summary>
        /// The part before the first comma outside brackets: "A.B+C, Asm, Version=1" gives "A.B+C",
        /// and a generic argument list in brackets is kept whole.
        /// </summary>
        private static string WithoutAssemblyName(string typeName)
        {
            int depth = 0;
            for (int i = 0; i < typeName.Length; i++)
            {
                char c = typeName[i];
                if (c == '[') depth++;
                else if (c == ']') depth--;
                else if (c == ',' && depth == 0) return typeName.Substring(0, i).Trim();
            }
            return typeName;
        }
    }
}
