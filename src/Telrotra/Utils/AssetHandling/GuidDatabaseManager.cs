using System;
using System.Collections.Generic;
using Telrotra.Utils.Extensions;
using Object = UnityEngine.Object;
using Resources = UnityEngine.Resources;

namespace Telrotra.Utils.AssetHandling
{
    /// <summary>
    /// Maps GUIDs to what they name, through the GuidDatabaseObject asset in Resources. The entry
    /// of an asset holds its Resources path (a "folder|name" path for a sub-asset, as
    /// ResourceHandle reads it); the entry of a script holds the full names of the types its file
    /// declares.
    /// </summary>
    public class GuidDatabaseManager
    {
        /// <summary>
        /// Resources name of the database asset.
        /// </summary>
        public const string DATABASE_RESOURCE_NAME = "GuidDatabaseObject";

        private static GuidDatabaseManager instance;

        /// <summary>
        /// Reads the database on first use, and again once the asset it read has been destroyed.
        /// </summary>
        public static GuidDatabaseManager Instance
        {
            get
            {
                if (instance == null || instance.database == null)
                {
                    instance = new GuidDatabaseManager(Resources.Load<GuidDatabaseObject>(DATABASE_RESOURCE_NAME));
                }
                return instance;
            }
        }

        private readonly GuidDatabaseObject database;
        private readonly Dictionary<string, string[]> entries = new Dictionary<string, string[]>();

        private GuidDatabaseManager(GuidDatabaseObject database)
        {
            this.database = database;
            foreach (var asset in database.Assets)
            {
                entries[asset.GUID] = asset.Value;
            }
        }

        /// <summary>
        /// The Resources path of the asset the GUID names, or null when the GUID is unknown.
        /// </summary>
        private string MapGUIDToResourcePath(string guid)
        {
            string[] value;
            if (string.IsNullOrEmpty(guid) || !entries.TryGetValue(guid, out value))
            {
                return null;
            }
            return value[0];
        }

        /// <summary>
        /// The types declared by the script the GUID names, leaving out names no loaded type has.
        /// Null when the GUID is unknown; empty when it names an asset rather than a script.
        /// </summary>
        public Type[] MapGUIDToTypes(string guid)
        {
            string[] value;
            if (string.IsNullOrEmpty(guid) || !entries.TryGetValue(guid, out value))
            {
                return null;
            }

            var types = new List<Type>();
            foreach (string typeName in value)
            {
                Type type = typeName.LoadType();
                if (type != null)
                {
                    types.Add(type);
                }
            }
            return types.ToArray();
        }

        /// <summary>
        /// The first type declared by the script the GUID names, or null.
        /// </summary>
        public Type MapGUIDToType(string guid)
        {
            Type[] types = MapGUIDToTypes(guid);
            return types != null && types.Length > 0 ? types[0] : null;
        }

        /// <summary>
        /// Loads the asset the GUID names as T, on every call. Null when the GUID is unknown or
        /// nothing of type T is at its path.
        /// </summary>
        public T Load<T>(string guid) where T : Object
        {
            string path = MapGUIDToResourcePath(guid);
            if (path == null)
            {
                return null;
            }
            return ResourceHandle.Load<T>(path).Value;
        }
    }
}
