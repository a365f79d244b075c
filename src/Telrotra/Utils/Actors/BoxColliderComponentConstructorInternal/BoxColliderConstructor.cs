/*
 * Applies one serialized set of box collider settings to a single BoxCollider or to each collider
 * in a list. The physics material is stored as an asset GUID and is loaded only when that string
 * is non-empty; otherwise the collider keeps whatever material it already has.
 */
using System.Collections.Generic;

using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Extensions;
using UnityEngine;

namespace Telrotra.Utils.Actors.BoxColliderComponentConstructorInternal
{
    public static class PropertyApplier
    {
        public static void SetProperties(BoxCollider collider, Properties properties)
        {
            collider.isTrigger = properties.IsTrigger;

            collider.center = properties.Center;
            collider.size = properties.Size;

            if (!string.IsNullOrEmpty(properties.PhysicsMaterial))
            {
                collider.material = properties.PhysicsMaterial.LoadGUID<PhysicMaterial>();
            }
        }

        public static void SetProperties(List<BoxCollider> colliders, Properties properties)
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

        [SerializeField]
        [GuidResource(typeof(PhysicMaterial))]
		public string PhysicsMaterial;

        /// <summary>
        /// Defaults to a unit cube rather than a zero size.
        /// </summary>
        [SerializeField]
		public Vector3 Size = Vector3.one;
    }
}
