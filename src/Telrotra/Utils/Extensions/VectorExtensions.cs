using UnityEngine;

namespace Telrotra.Utils.Extensions
{
    public static class VectorExtensions
    {
        /// <summary>
        /// Keeps x and y and drops z.
        /// </summary>
        public static Vector2 ToVector2(this Vector3 vector)
        {
            return new Vector2(vector.x, vector.y);
        }

        /// <summary>
        /// The vector with y set to 0, i.e. projected onto the horizontal plane.
        /// </summary>
        public static Vector3 FlattenY(this Vector3 vector)
        {
            return new Vector3(vector.x, 0f, vector.z);
        }
    }
}
