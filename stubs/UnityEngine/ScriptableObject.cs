// Stand-in of the Unity engine (UnityEngine.ScriptableObject, TextAsset).
using System;
using System.Text;

namespace UnityEngine
{
    [Serializable]
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = Construct(type);
            so?.SendCreated();
            return so;
        }

        /// <summary>Made without Awake and OnEnable, for loading and copying; SendCreated follows once the fields are set.</summary>
        internal static ScriptableObject Construct(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Serializer.FillDefaults(so);
            Engine.scriptableObjects.Add(so);
            return so;
        }

        /// <summary>ScriptableObjects get Awake and OnEnable in edit mode as well.</summary>
        internal void SendCreated()
        {
            Messages.Call(this, "Awake");
            if (!isDestroyed) Messages.Call(this, "OnEnable");
        }

        internal void DestroyNow()
        {
            if (isDestroyed) return;
            if (Application.isPlaying)
            {
                Messages.Call(this, "OnDisable");
                Messages.Call(this, "OnDestroy");
            }
            isDestroyed = true;
            Engine.scriptableObjects.Remove(this);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }

        public string text => Encoding.UTF8.GetString(data);
        public override string ToString() => text;
    }
}
