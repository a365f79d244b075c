// Stand-in of the Unity engine: physics. Nothing is simulated and raycasts hit nothing; colliders and rigidbodies
// keep what they are given. Layers: Unity's built-in ones, and each other name the code asks for gets the next free
// user layer (the project's layer table is not part of the code).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly string[] layerNames = new string[32];

        static LayerMask()
        {
            layerNames[0] = "Default";
            layerNames[1] = "TransparentFX";
            layerNames[2] = "Ignore Raycast";
            layerNames[4] = "Water";
            layerNames[5] = "UI";
        }

        /// <summary>Forgets the layers given out on demand, for the next test.</summary>
        internal static void ResetUserLayers()
        {
            lock (layerNames)
                for (int i = 8; i < 32; i++) layerNames[i] = null;
        }

        [SerializeField, Serialization.FormerlySerializedAs("value")] int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        /// <summary>-1 for an empty name; any other unknown name is given the next free user layer (8 to 31), or -1 once all are taken.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (layerNames)
            {
                int found = Array.IndexOf(layerNames, layerName);
                if (found >= 0) return found;
                // Unity returns -1 for any name missing from the project's layer table, but this
                // stub claims the first empty slot from 8 up, so even a misspelt name gets a layer
                // number.
                for (int i = 8; i < 32; i++)
                    if (layerNames[i] == null)
                    {
                        layerNames[i] = layerName;
                        return i;
                    }
                return -1;
            }
        }
    }

    [Serializable]
    public struct Ray
    {
        Vector3 m_Origin;
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get => m_Origin; set => m_Origin = value; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
        public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;
        public override string ToString() => $"Origin: {m_Origin}, Dir: {m_Direction}";
    }

    public struct Plane
    {
        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;

        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, normal);
            float ndot = -Vector3.Dot(ray.origin, normal) - distance;
            if (Mathf.Approximately(vdot, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = ndot / vdot;
            return enter > 0f;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
    }

    /// <summary>Nothing is simulated: raycasts hit nothing.</summary>
    public static class Physics
    {
        /// <summary>
        /// Unity casts the ray against the scene's colliders; this stub ignores the ray and always
        /// reports a miss with a default hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default; return false; }
    }

    public class PhysicMaterial : Object
    {
    }

    public class Collider : Component
    {
        bool enabledFlag = true;

        public bool enabled { get => enabledFlag; set => enabledFlag = value; }
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        /// <summary>
        /// Unity gives the collider's world-space bounding box; here a plain Collider, and so
        /// SphereCollider and CapsuleCollider, which do not override this, gets a zero-size box at
        /// the transform's position.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// Unity's bounds enclose the rotated box; this applies only center and lossyScale and
        /// ignores the transform's rotation.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>0, 1, 2: the X, Y or Z axis.</summary>
        public int direction { get; set; } = 1;
    }

    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }
    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64
    }

    /// <summary>Keeps its settings; nothing is simulated.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public RigidbodyConstraints constraints { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }
}
