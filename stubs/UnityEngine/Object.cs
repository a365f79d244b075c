// Stand-in of the Unity engine (UnityEngine.Object): Unity's null, Destroy, Instantiate and the object registry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        HideInHierarchy = 1, HideAndDontSave = 61
    }

    [Serializable]
    public class Object
    {
        static int nextInstanceId = 1;

        readonly int instanceId = nextInstanceId++;
        string objectName = "";
        internal bool isDestroyed;
        internal bool destroyPending;

        public virtual string name { get => objectName; set => objectName = value ?? ""; }
        public HideFlags hideFlags { get; set; }

        /// <summary>A destroyed object reads as null, as Unity's overloaded comparison does.</summary>
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.isDestroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && isDestroyed;
        }

        public override int GetHashCode() => instanceId;

        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        #region Destruction

        /// <summary>Takes effect at the end of the current frame in play mode, at once otherwise.</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            // Outside play mode this stub destroys the object at once. Unity instead logs an error
            // that Destroy may not be called from edit mode and says to use DestroyImmediate.
            if (!Application.isPlaying)
            {
                DestroyImmediate(obj);
                return;
            }
            if (!obj.destroyPending)
            {
                obj.destroyPending = true;
                Engine.pendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go: go.DestroyNow(); break;
                case Transform tr: Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); break;
                case Component c: c.DestroyNow(); break;
                case ScriptableObject so: so.DestroyNow(); break;
                default: obj.isDestroyed = true; break;
            }
        }

        #endregion

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, true, position, rotation);

        #endregion

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.MoveToScene(SceneManagement.SceneManager.DontDestroyOnLoadScene);
        }

        #region Find

        public static T FindObjectOfType<T>() where T : Object => (T)FindAll(typeof(T)).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T)).Cast<T>().ToArray();

        /// <summary>Active objects and enabled components of the scenes, then the live ScriptableObjects.</summary>
        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in Engine.sceneObjects.ToArray())
            {
                if (IsNull(go) || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled))
                        yield return c;
            }
            foreach (ScriptableObject so in Engine.scriptableObjects.ToArray())
                if (!IsNull(so) && type.IsInstanceOfType(so)) yield return so;
        }

        #endregion
    }
}
