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

        public bool CompareTag(string tag) => owner.CompareTag(tag);

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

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
