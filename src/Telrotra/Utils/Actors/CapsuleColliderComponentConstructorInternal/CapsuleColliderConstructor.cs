/*
 * Applies one serialized set of capsule collider settings to a single CapsuleCollider or to each
 * collider in a list. The physics material is stored as an asset GUID and is only loaded and
 * assigned when that string is non-empty; otherwise the collider's existing material stays.
 */
using System.Collections.Generic;

using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Extensions;
using UnityEngine;

namespace Telrotra.Utils.Actors.CapsuleColliderComponentConstructorInternal
{
    public static class PropertyApplier
    {
        public static void SetProperties(CapsuleCollider collider, Properties properties)
        {
            collider.isTrigger = properties.IsTrigger;
            // Unity's direction index is 0 for X, 1 for Y and 2 for Z, which matches the
            // declaration order of Dir, so reordering Dir would change the axes.
            collider.direction = (int) properties.Direction;
            collider.height = properties.Height;
            collider.radius = properties.Radius;
            collider.center = properties.Center;

            if (!string.IsNullOrEmpty(properties.PhysicsMaterial))
            {
                collider.material = properties.PhysicsMaterial.LoadGUID<PhysicMaterial>();
            }
        }

        public static void SetProperties(List<CapsuleCollider> colliders, Properties properties)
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
        public enum Dir
        {
            X,
            Y,
            Z
        }

        [SerializeField]
        public bool IsTrigger;

        [SerializeField]
        public Dir Direction;

        /// <summary>
        /// Height and Radius have no initializer, so a new Properties gives a zero-size capsule
        /// until they are set.
        /// </summary>
        [SerializeField]
        public float Height;

        [SerializeField]
        public float Radius;

        [SerializeField]
        public Vector3 Center;

        [SerializeField]
        [GuidResource(typeof(PhysicMaterial))]
        public string PhysicsMaterial;
    }
}
