// Stand-in of the Unity engine (UnityEngine.Resources): reads the data files in Resources/ beside the binaries.
// <name>.json holds an asset's serialized fields ("$type" names its type where it is not the one asked for: a
// ScriptableObject or a plain engine asset such as a RuntimeAnimatorController or AudioClip), or a
// GameObject tree ("components", "children"), loaded as an inactive template that Instantiate copies;
// .txt, .html and .bytes files are TextAssets. No file gives null, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset => loaded;
    }

    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".html", ".htm", ".bytes", ".xml", ".csv", ".md" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<Object, string> names = new Dictionary<Object, string>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ClearCache()
        {
            cache.Clear();
            names.Clear();
        }

        /// <summary>The Resources path an asset was loaded from, or its name.</summary>
        internal static string NameOf(Object o) => names.TryGetValue(o, out string path) ? path : o.name;

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/').Trim('/');
            if (cache.TryGetValue(path, out Object cached) && cached)
                return Fit(cached, systemTypeInstance);
            string file = FindFile(path);
            if (file == null) return null;
            Object asset = LoadFile(file, path, systemTypeInstance);
            if (asset == null) return null;
            cache[path] = asset;
            names[asset] = path;
            return Fit(asset, systemTypeInstance);
        }

        /// <summary>A prefab asked for by one of its component types gives that component.</summary>
        static Object Fit(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            request.work = () => request.loaded = Load(path, type);
            Engine.QueueOperation(request);
            return request;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        /// <summary>Every asset of that type in the folder and its subfolders, or the one file at that path.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            string folder = Path.Combine(Root, path);
            var found = new List<Object>();
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    string relative = Path.GetRelativePath(Root, file).Replace('\\', '/');
                    string assetPath = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length);
                    if (!IsCandidate(file, systemTypeInstance)) continue;
                    Object asset = Load(assetPath, systemTypeInstance);
                    if (asset != null) found.Add(asset);
                }
            }
            else
            {
                Object single = Load(path, systemTypeInstance);
                if (single != null) found.Add(single);
            }
            return found.ToArray();
        }

        /// <summary>A JSON file is read only when it can hold that type: its "$type" fits, or it names none and the type can be made.</summary>
        static bool IsCandidate(string file, Type type)
        {
            string ext = Path.GetExtension(file);
            if (TextExtensions.Contains(ext)) return type.IsAssignableFrom(typeof(TextAsset));
            // Any other file, such as an image or a sound, is never loaded here, while Unity would
            // load it as its asset type.
            if (ext != ".json") return false;
            if (type == typeof(TextAsset)) return true;
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            JsonElement root = doc.RootElement;
            if (IsPrefab(root)) return type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type);
            if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("$type", out JsonElement named))
            {
                Type t = TypeLookup.Find(named.GetString());
                return t != null && type.IsAssignableFrom(t);
            }
            return !type.IsAbstract && type != typeof(Object);
        }

        /// <summary>
        /// The operation is only queued and frees nothing here, whereas Unity unloads the assets
        /// that nothing references; the cache keeps every asset loaded so far.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            Engine.QueueOperation(op);
            return op;
        }

        /// <summary>
        /// The body is empty, so the asset stays loaded and cached here; Unity frees its memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        static string FindFile(string path)
        {
            string basePath = Path.Combine(Root, path);
            if (File.Exists(basePath + ".json")) return basePath + ".json";
            foreach (string ext in TextExtensions)
                if (File.Exists(basePath + ext)) return basePath + ext;
            return null;
        }

        static bool IsPrefab(JsonElement root)
            => root.ValueKind == JsonValueKind.Object && (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _)
               || (root.TryGetProperty("$type", out JsonElement t) && t.GetString() == typeof(GameObject).FullName));

        static Object LoadFile(string file, string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (TextExtensions.Contains(Path.GetExtension(file)) || type == typeof(TextAsset))
                return new TextAsset(File.ReadAllBytes(file)) { name = name };
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            JsonElement root = doc.RootElement;
            if (IsPrefab(root))
            {
                GameObject template = Prefabs.Build(root, name);
                // Registered before its fields are read, so the prefab can refer to itself.
                names[template] = path;
                return template;
            }
            Type actual = type;
            if (root.TryGetProperty("$type", out JsonElement named))
                actual = TypeLookup.Find(named.GetString()) ?? type;
            if (!typeof(ScriptableObject).IsAssignableFrom(actual))
            {
                // A plain engine asset (a controller, clip, material, mixer…) is made and its serialized fields read.
                if (typeof(Object).IsAssignableFrom(actual) && !actual.IsAbstract && !typeof(Component).IsAssignableFrom(actual) && actual != typeof(GameObject) && actual != typeof(Object))
                {
                    var plain = (Object)Activator.CreateInstance(actual, true);
                    Serializer.FillDefaults(plain);
                    plain.name = name;
                    cache[path] = plain;
                    Serializer.Populate(plain, root, new Serializer.ReadContext());
                    return plain;
                }
                // Unity gives null here without logging; this stub also logs the path and the type
                // asked for as an error.
                Debug.LogError("Resources.Load: " + path + " holds no " + type.Name);
                return null;
            }
            ScriptableObject so = ScriptableObject.Construct(actual);
            if (so == null) return null;
            so.name = name;
            cache[path] = so;
            Serializer.Populate(so, root, new Serializer.ReadContext());
            so.SendCreated();
            return so;
        }
    }

    /// <summary>Builds a GameObject template from its JSON tree: objects and components first, then their fields.</summary>
    internal static class Prefabs
    {
        internal static GameObject Build(JsonElement root, string name)
        {
            var pending = new List<(Component component, JsonElement json)>();
            GameObject go = BuildObject(root, name, pending);
            var ctx = new Serializer.ReadContext { prefabRoot = go };
            foreach (var (component, json) in pending)
            {
                Serializer.Populate(component, json, ctx);
                if (component is Behaviour b && json.TryGetProperty("enabled", out JsonElement enabled))
                    b.SetEnabledSilently(enabled.ValueKind != JsonValueKind.False);
            }
            return go;
        }

        static GameObject BuildObject(JsonElement json, string defaultName, List<(Component, JsonElement)> pending)
        {
            string name = json.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName;
            var go = new GameObject(name, true);
            if (json.TryGetProperty("active", out JsonElement active)) go.SetActiveSilently(active.ValueKind != JsonValueKind.False);
            if (json.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (json.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
            if (json.TryGetProperty("localPosition", out JsonElement pos)) go.transform.localPosition = (Vector3)Serializer.Read(pos, typeof(Vector3), null, null);
            if (json.TryGetProperty("localRotation", out JsonElement rot)) go.transform.localRotation = (Quaternion)Serializer.Read(rot, typeof(Quaternion), null, null);
            if (json.TryGetProperty("localEulerAngles", out JsonElement euler)) go.transform.localEulerAngles = (Vector3)Serializer.Read(euler, typeof(Vector3), null, null);
            if (json.TryGetProperty("localScale", out JsonElement scale)) go.transform.localScale = (Vector3)Serializer.Read(scale, typeof(Vector3), null, null);
            if (json.TryGetProperty("components", out JsonElement components))
                foreach (JsonElement c in components.EnumerateArray())
                {
                    string typeName = c.TryGetProperty("$type", out JsonElement t) ? t.GetString() : null;
                    Type type = TypeLookup.Find(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogError("Prefab " + defaultName + ": no component type " + typeName);
                        continue;
                    }
                    // A RectTransform, or a UI component that requires one, puts a RectTransform in the Transform's place.
                    if (type == typeof(RectTransform) || type.GetCustomAttributes(typeof(RequireComponent), true)
                            .Cast<RequireComponent>().Any(r => r.m_Type0 == typeof(RectTransform)))
                        go.UseRectTransform();
                    Component component = typeof(Transform).IsAssignableFrom(type) ? go.transform : Component.Create(type);
                    if (!(component is Transform)) go.AttachComponent(component);
                    pending.Add((component, c));
                }
            if (json.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray())
                    BuildObject(child, "GameObject", pending).transform.AttachTo(go.transform);
            return go;
        }
    }
}
