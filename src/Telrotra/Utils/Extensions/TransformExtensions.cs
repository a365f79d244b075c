using UnityEngine;

namespace Telrotra.Utils.Extensions
{
    public static class TransformExtensions
    {
        /// <summary>
        /// The names from the root down to this transform, joined with "/", e.g. "Canvas/Popup/Button".
        /// </summary>
        public static string GetFullHierarchyName(this Transform transform)
        {
            string name = transform.name;
            for (Transform parent = transform.parent; parent != null; parent = parent.parent)
            {
                name = parent.name + "/" + name;
            }
            return name;
        }
    }
}
