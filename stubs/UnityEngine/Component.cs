// Stand-in of the Unity engine (UnityEngine.Component, Behaviour).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awakened;

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;

        public override string name { get => owner != null ? owner.name : base.name; set { if (owner != null) owner.name = value; else base.name = value; } }

        public string tag { get => owner.tag; set => owner.tag = value; }
        public bool CompareTag(string tag) => owner.CompareTag(tag);

        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public Component GetComponent(string type) => owner.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
        public bool TryGetComponent(Type type, out Component component) => owner.TryGetComponent(type, out component);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public Component[] GetComponents(Type type) => owner.GetComponents(type);
        public void GetComponents<T>(List<T> results) => owner.GetComponents(results);
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type t) => owner.GetComponentInChildren(t);
        public Component GetComponentInChildren(Type t, bool includeInactive) => owner.GetComponentInChildren(t, includeInactive);
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => owner.GetComponentsInChildren(results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => owner.GetComponentsInChildren(includeInactive, results);
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => owner.GetComponentsInChildren(t, includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => owner.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type t) => owner.GetComponentInParent(t);
        public T[] GetComponentsInParent<T>() => owner.GetComponentsInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive) => owner.GetComponentsInParent<T>(includeInactive);
        public Component[] GetComponentsInParent(Type t, bool includeInactive = false) => owner.GetComponentsInParent(t, includeInactive);

        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => owner.BroadcastMessage(methodName, parameter, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => owner.SendMessageUpwards(methodName, value, options);

        /// <summary>Components are made by AddComponent, with their constructor and field initialisers run.</summary>
        internal static Component Create(Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
                throw new ArgumentException("AddComponent asking for invalid type " + type.FullName);
            var component = (Component)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(component);
            return component;
        }

        internal virtual void DestroyNow()
        {
            if (isDestroyed) return;
            if (this is Behaviour b) b.SendDisable();
            if (this is MonoBehaviour mb)
            {
                Engine.StopCoroutinesOf(mb);
                if (awakened && Application.isPlaying) Messages.Call(mb, "OnDestroy");
                Engine.UnregisterBehaviour(mb);
            }
            owner?.components.Remove(this);
            isDestroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        internal bool enableSent;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (owner == null || !owner.activeInHierarchy || !awakened) return;
                if (value) SendEnable();
                else SendDisable();
            }
        }

        internal void SetEnabledSilently(bool value) => enabledFlag = value;

        public bool isActiveAndEnabled => enabledFlag && owner != null && owner.activeInHierarchy;

        internal void SendEnable()
        {
            if (enableSent || !enabledFlag) return;
            enableSent = true;
            if (this is MonoBehaviour mb && Application.isPlaying) Messages.Call(mb, "OnEnable");
        }

        internal void SendDisable()
        {
            if (!enableSent) return;
            enableSent = false;
            if (this is MonoBehaviour mb && Application.isPlaying) Messages.Call(mb, "OnDisable");
        }
    }
}
