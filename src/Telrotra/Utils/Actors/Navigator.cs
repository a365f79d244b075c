/*
 * Wraps a NavMeshAgent to compute paths and step through their corners by hand. SetDestination
 * fills CurrentPath and resets the corner index, Update advances the index once the agent is near
 * the current corner, and NextPosition exposes that corner for steering. The agent starts
 * disabled, so paths are calculated and Move applies only after other code enables it.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Actors
{
    public class Navigator : IDisposable
    {
        private readonly CoroutineService coroutineService;

        private readonly NavMeshAgent agent;
        private readonly Transform agentTransform;

        public NavMeshAgent NavMeshAgent => agent;
        public Vector3 CurrentPosition => agentTransform.position;
        public Vector3 CurrentVelocity => agent.velocity;
        public float CurrentSpeed => agent.speed;

        public NavMeshPath CurrentPath { get; private set; }
        public bool HasPath => CurrentPath != null && CurrentPath.status == NavMeshPathStatus.PathComplete;

        /// <summary>
        /// -1 sets every bit, which is the NavMesh mask for all areas; it is returned when there is
        /// no agent.
        /// </summary>
        public int AreaMask => agent == null ? -1 : agent.areaMask;

        private const float STOPPING_BUFFER = 0.2f;

        /// <summary>
        /// True if the agent has a path and has reached all points on it
        /// </summary>
        public bool ReachedDestination => HasPath
            && currentPathIndex >= CurrentPath.corners.Length;

        public Vector3 CurrentDestination { get; private set; }

        private int currentPathIndex;
        public Vector3 NextPosition
        {
            get
            {
                // With one corner or fewer, or after the last corner, the agent's own position is
                // returned. NextPositionDirection then normalizes a zero vector and yields
                // Vector3.zero.
                if (HasPath && CurrentPath.corners.Length > 1 && !ReachedDestination)
                {
                    return CurrentPath.corners[currentPathIndex];
                }

                return agentTransform.position;
            }
        }

        public Vector3 NextPositionDirection => (NextPosition - agentTransform.position).normalized;

        public Navigator(NavMeshAgent agent)
        {
            this.agent = agent;
            agentTransform = agent.transform;
            currentPathIndex = 0;

            CurrentPath = new NavMeshPath();

            coroutineService = GlobalServiceLocator.Instance.Get<CoroutineService>();
            agent.enabled = false;
        }

        public void SetDestination(Vector3 destination)
        {
            CurrentDestination = destination;

            // While the agent is disabled, the previous CurrentPath is kept, yet the index still
            // resets to zero.
            if (agent.enabled)
            {
                agent.CalculatePath(destination, CurrentPath);
            }

            currentPathIndex = 0;
        }

        public void SetStoppingDistance(float stoppingDistance)
        {
            agent.stoppingDistance = stoppingDistance;
        }

        public void Move(Vector3 delta)
        {
            if (agent.enabled)
            {
                // delta is a per-second velocity; it is scaled by the frame time here.
                agent.Move(delta * Time.deltaTime);
            }
        }

        public void Dispose()
        {
            coroutineService.StopContext(this);
        }

        public void Update()
        {
            if (!HasPath)
            {
                return;
            }

            // Advances at most one corner per call. Example: with stoppingDistance 0.5, the index
            // advances once the agent is within 0.7 units of the current corner.
            if (!ReachedDestination &&
                Vector3.Distance(NextPosition, agentTransform.position) < agent.stoppingDistance + STOPPING_BUFFER)
            {
                currentPathIndex++;
            }
        }
    }
}
