/*
 * Applies one serialized set of sphere collider settings (trigger flag, center and radius) to a
 * single SphereCollider or to each collider in a list. Unlike the box and capsule variants, it
 * sets no physics material.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Telrotra.Utils.Actors.SphereColliderComponentConstructorInternal
{
    public static class PropertyApplier
    {
        public static void SetProperties(SphereCollider collider, Properties properties)
        {
            collider.isTrigger = properties.IsTrigger;
            collider.center = properties.Center;
            collider.radius = properties.Radius;
        }

        public static void SetProperties(List<SphereCollider> colliders, Properties properties)
        {
            foreach (var collider in colliders)
            {
                PropertyApplier.SetProperties(collider, properties);
            }
        }
    }

    [System.Serializable]
    public class Properties
    {
        [SerializeField]
		public bool IsTrigger;

        [SerializeField]
		public Vector3 Center;

        /// <summary>
        /// Defaults to 1, so a new entry is not a zero-radius sphere.
        /// </summary>
        [SerializeField]
		public float Radius = 1f;
    }
}
