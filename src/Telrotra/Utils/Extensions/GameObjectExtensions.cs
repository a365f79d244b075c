using UnityEngine;

namespace Telrotra.Utils.Extensions
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// The component of that type on the object, added first when the object has none.
        /// </summary>
        public static T RequireComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }
            return component;
        }
    }
}
