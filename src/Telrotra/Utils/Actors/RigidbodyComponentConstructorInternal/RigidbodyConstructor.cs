/*
 * Copies a serialized set of Rigidbody settings onto one body or onto each body in a list. It
 * covers mass, drag, gravity, kinematic mode, interpolation, collision detection and per-axis
 * freezing. Scalar and enum settings are overwritten outright, while the six freeze flags are only
 * ever added to the body's existing constraints.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Telrotra.Utils.Actors.RigidbodyComponentConstructorInternal
{
    public static class PropertyApplier
    {
        public static void SetProperties(Rigidbody rigidbody, Properties properties)
        {
            rigidbody.mass = properties.Mass;
            rigidbody.drag = properties.Drag;
            rigidbody.angularDrag = properties.AngularDrag;
            rigidbody.useGravity = properties.UseGravity;
            rigidbody.isKinematic = properties.IsKinematic;
            rigidbody.interpolation = properties.Interpolation;
            rigidbody.collisionDetectionMode = properties.CollisionDetectionMode;

            // Flags are OR-ed in and never cleared, so a false property leaves an existing
            // constraint in place. For example, a body already frozen on rotation Y stays frozen
            // even when FreezeRotationY is false, and applying the same properties again changes
            // nothing.
            if (properties.FreezePositionX)
            {
                rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
            }
            
            if (properties.FreezePositionY)
            {
                rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
            }

            if (properties.FreezePositionZ)
            {
                rigidbody.constraints |= RigidbodyConstraints.FreezePositionZ;
            }

            if (properties.FreezeRotationX)
            {
                rigidbody.constraints |= RigidbodyConstraints.FreezeRotationX;
            }

            if (properties.FreezeRotationY)
            {
                rigidbody.constraints |= RigidbodyConstraints.FreezeRotationY;
            }

            if (properties.FreezeRotationZ)
            {
                rigidbody.constraints |= RigidbodyConstraints.FreezeRotationZ;
            }
        }

        /// <summary>
        /// Each body keeps its own earlier constraints, so bodies in the list can still differ in
        /// constraints after this call.
        /// </summary>
        public static void SetProperties(List<Rigidbody> rigidbodies, Properties properties)
        {
            foreach (var rigidbody in rigidbodies)
            {
                PropertyApplier.SetProperties(rigidbody, properties);
            }
        }
    }

    [System.Serializable]
    public class Properties
    {
        /// <summary>
        /// Fields without an initializer start at zero, false or the enum's first value; only Mass,
        /// AngularDrag and UseGravity have non-default starting values here.
        /// </summary>
        [SerializeField]
        public float Mass = 1;

        [SerializeField]
        public float Drag;

        [SerializeField]
        public float AngularDrag = 0.05f;

        [SerializeField]
        public bool UseGravity = true;

        [SerializeField]
        public bool IsKinematic;

        [SerializeField]
        public RigidbodyInterpolation Interpolation;

        [SerializeField]
        public CollisionDetectionMode CollisionDetectionMode;

        [SerializeField]
        public bool FreezePositionX;

        [SerializeField]
        public bool FreezePositionY;

        [SerializeField]
        public bool FreezePositionZ;

        [SerializeField]
        public bool FreezeRotationX;
        
        [SerializeField]
        public bool FreezeRotationY;
        
        [SerializeField]
        public bool FreezeRotationZ;
    }
}
