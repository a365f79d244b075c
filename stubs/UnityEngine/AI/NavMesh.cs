// Stand-in of the Unity engine (UnityEngine.AI): no navigation mesh is baked here, so the world reads as one open
// walkable floor: a path is the straight line to its destination, and an agent moves by what it is told.
using System;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathInvalid = 2 }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }

    public sealed class NavMeshPath
    {
        internal Vector3[] points = Array.Empty<Vector3>();

        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public Vector3[] corners => (Vector3[])points.Clone();
    }

    public static class NavMesh
    {
        /// <summary>The open floor: the straight line from source to target.</summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.points = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public int agentTypeID { get; set; }
        public float baseOffset { get; set; }
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool autoBraking { get; set; } = true;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public int avoidancePriority { get; set; } = 50;
        public bool autoTraverseOffMeshLink { get; set; } = true;
        public bool autoRepath { get; set; } = true;
        public int areaMask { get; set; } = -1;
        /// <summary>The agent does not steer itself here, so it has no velocity of its own unless one is set.</summary>
        public Vector3 velocity { get; set; }

        /// <summary>Only an enabled agent finds a path, as in Unity.</summary>
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"CalculatePath\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            return NavMesh.CalculatePath(transform.position, targetPosition, areaMask, path);
        }

        public void Move(Vector3 offset)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"Move\" can only be called on an active agent that has been placed on a NavMesh.");
                return;
            }
            transform.position += offset;
        }
    }
}
