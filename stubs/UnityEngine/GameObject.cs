// Stand-in of the Unity engine (UnityEngine.GameObject): components, activation, tags, layers and scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool activeSelfFlag = true;
        string tagName = "Untagged";
        internal Scene owningScene;
        /// <summary>True for a template loaded from Resources: it belongs to no scene and gets no messages.</summary>
        internal bool isAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asAsset)
        {
            this.name = name;
            isAsset = asAsset;
            transform = new Transform();
            AttachComponent(transform);
            if (!asAsset) Engine.RegisterGameObject(this, SceneManager.GetActiveScene());
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is accepted. Unity allows only layers 0 to 31 and logs an error for any other
        /// value.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public Scene scene => owningScene;

        public string tag
        {
            get => tagName;
            // Any non-empty name is stored. In Unity, a tag that is not defined in the tag manager
            // is rejected with an error.
            set => tagName = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public bool CompareTag(string tag) => tagName == tag;

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                if (isDestroyed || isAsset || !activeSelfFlag) return false;
                Transform parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfFlag = value;
            bool nowActive = activeInHierarchy;
            if (wasActive && !nowActive) Engine.Deactivate(this);
            else if (!wasActive && nowActive) Engine.Activate(this);
        }

        internal void SetActiveSilently(bool value) => activeSelfFlag = value;

        #region Components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return transform;
            if (componentType == typeof(RectTransform)) return UseRectTransform();
            if (Attribute.IsDefined(componentType, typeof(DisallowMultipleComponent), false) && GetComponent(componentType) != null)
            {
                Debug.LogWarning("Can't add component '" + componentType.Name + "' to " + name + " because such a component is already added to the game object!");
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first required type is read. Unity also adds the types named by m_Type1
                // and m_Type2.
                Type required = req.m_Type0;
                if (required != null && GetComponent(required) == null && !required.IsAbstract) AddComponent(required);
            }
            Component component = Component.Create(componentType);
            AttachComponent(component);
            if (activeInHierarchy) Engine.AwakeAndEnable(component);
            return component;
        }

        /// <summary>A RectTransform takes the Transform's place, keeping its values and hierarchy, as when Unity adds one.</summary>
        internal RectTransform UseRectTransform()
        {
            if (transform is RectTransform existing) return existing;
            Transform old = transform;
            var rt = (RectTransform)Component.Create(typeof(RectTransform));
            rt.owner = this;
            rt.TakePlaceOf(old);
            components[components.IndexOf(old)] = rt;
            old.isDestroyed = true;
            transform = rt;
            return rt;
        }

        internal void AttachComponent(Component component)
        {
            component.owner = this;
            components.Add(component);
            if (component is MonoBehaviour mb && !isAsset) Engine.RegisterBehaviour(mb);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.isDestroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() => components.Where(c => !c.isDestroyed && c is T).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive)
            => ComponentsInChildren(type, includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive)
            => ComponentsInParent(type, includeInactive).FirstOrDefault();

        /// <summary>Depth first, this object first; inactive objects are skipped unless asked for.</summary>
        internal IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !IsActiveForSearch()) yield break;
            foreach (Component c in components.ToArray())
                if (!c.isDestroyed && type.IsInstanceOfType(c)) yield return c;
            foreach (Transform child in transform.children.ToArray())
                foreach (Component c in child.gameObject.ComponentsInChildren(type, includeInactive))
                    yield return c;
        }

        IEnumerable<Component> ComponentsInParent(Type type, bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.IsActiveForSearch()) continue;
                foreach (Component c in t.gameObject.components.ToArray())
                    if (!c.isDestroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        /// <summary>Templates have no hierarchy activity, so their own active flags decide.</summary>
        bool IsActiveForSearch()
        {
            if (!isAsset) return activeInHierarchy;
            for (Transform t = transform; t != null; t = t.parent)
                if (!t.gameObject.activeSelfFlag) return false;
            return true;
        }

        #endregion

        #region Messages

        #endregion

        #region Find

        /// <summary>Finds an active object by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string path = name.TrimStart('/');
            string[] parts = path.Split('/');
            foreach (GameObject go in Engine.sceneObjects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (name.StartsWith("/") && go.transform.parent != null) continue;
                if (parts.Length == 1)
                {
                    if (go.name == path) return go;
                }
                else if (go.transform.parent == null && go.name == parts[0])
                {
                    Transform found = go.transform.Find(string.Join("/", parts.Skip(1)));
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
            }
            return null;
        }

        #endregion

        internal void MoveToScene(Scene target)
        {
            foreach (Transform t in transform.SelfAndDescendants())
                t.gameObject.owningScene = target;
        }

        internal void DestroyNow()
        {
            if (isDestroyed) return;
            if (activeInHierarchy) Engine.Deactivate(this);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray())
                if (!(c is Transform)) c.DestroyNow();
            transform.DetachFromParent();
            transform.isDestroyed = true;
            isDestroyed = true;
            Engine.UnregisterGameObject(this);
        }
    }
}
