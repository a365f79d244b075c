/*
 * Collects requests of an enum type per entity during a frame, runs each entity's callback on them
 * in Unity's late update, and then clears everything, so a request lasts at most one frame. Start
 * subscribes to the entity removal and late-update events and then calls the subclass hook. Stop
 * calls its own hook and then Dispose, which unsubscribes and drops pending requests. Subclasses
 * queue work with AddRequest and may count or withdraw pending requests by value before the late
 * update. When an entity is removed, its pending requests are dropped before the subclass is told.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;

namespace Turtles.Arbiter
{
    public abstract class AbstractArbiterService<T> : IScopedService where T : struct, IConvertible, IComparable, IFormattable
    {
        private readonly EntityDatabase entityDatabase;
        private readonly UnityCallbackService unityCallbackService;

        private readonly Dictionary<IEntity, ArbiterEntityBaseRequestData> requestCollection;

        public delegate bool ProcessingEntityDelegate(T requestType, IEntity entityBeingProcessed);

        public bool IsRunning { get; private set; }

        public AbstractArbiterService(UnityCallbackService unityCallbackService, EntityDatabase entityDatabase)
        {
            // The generic constraints still admit non-enum structs such as int, so those are
            // rejected here.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("When deriving from AbstractArbiterService, you must provide an enum as parameter.");
            }

            this.entityDatabase = entityDatabase;
            this.unityCallbackService = unityCallbackService;
            requestCollection = new Dictionary<IEntity, ArbiterEntityBaseRequestData>();
        }

        public void Start()
        {
            entityDatabase.EntityRemovedEvent += OnEntityRemovedEvent;
            unityCallbackService.LateUpdateEvent += OnLateUpdateEvent;

            OnStart();

            IsRunning = true;
        }

        public void Stop()
        {
            OnStop();

            Dispose();
        }

        public void Dispose()
        {
            entityDatabase.EntityRemovedEvent -= OnEntityRemovedEvent;
            unityCallbackService.LateUpdateEvent -= OnLateUpdateEvent;

            requestCollection.Clear();

            IsRunning = false;
        }

        protected abstract void OnStart();
        protected abstract void OnStop();
        protected abstract void OnEntityRemoved(IEntity removedEntity);

        protected void AddRequest(IEntity turtleEntity, T request, bool isHighPrio, ProcessingEntityDelegate ProcessRequest)
        {
            // The delegate is kept only from the entity's first request in a frame; later calls
            // for that entity in the same frame reuse it and only add their request.
            if (!requestCollection.TryGetValue(turtleEntity, out _))
            {
                requestCollection[turtleEntity] = new ArbiterEntityBaseRequestData(turtleEntity, ProcessRequest);
            }

            requestCollection[turtleEntity].AddRequest(request, isHighPrio);
        }

        /// <summary>
        /// Each entity holds a given value at most once, so this counts the entities with that
        /// request pending; two entities asking for the same value give 2.
        /// </summary>
        protected int GetRequestCount(T request)
        {
            int count = 0;
            foreach (ArbiterEntityBaseRequestData collection in requestCollection.Values)
            {
                foreach (T collectionRequest in collection.Requests)
                {
                    if (collectionRequest.Equals(request))
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Removes the value from only the first entity found holding it, in dictionary enumeration
        /// order, and returns true; returns false when no entity has it.
        /// </summary>
        protected bool TryRemoveRequestByType(T requestToRemove)
        {
            foreach (ArbiterEntityBaseRequestData collection in requestCollection.Values)
            {
                T? request = null;
                foreach (T collectionRequest in collection.Requests)
                {
                    if (collectionRequest.Equals(requestToRemove))
                    {
                        request = collectionRequest;
                        break;
                    }
                }

                if (request.HasValue)
                {
                    collection.ForceDeleteRequest(request.Value);
                    return true;
                }
            }

            return false;
        }

        protected T2 GetInfo<T2>(IEntity entity) where T2 : Info
        {
            Actor actor = entity as Actor;
            if (actor != null)
            {
                return actor.GetInfo<T2>();
            }

            return null;
        }

        private void OnLateUpdateEvent()
        {
            // Handlers must not call AddRequest here, since changing the dictionary or a request
            // list during enumeration throws InvalidOperationException.
            foreach (KeyValuePair<IEntity, ArbiterEntityBaseRequestData> requestPair in requestCollection)
            {
                requestPair.Value.ProcessRequests();
            }

            // Requests are not carried over; anything still wanted must be requested again in the
            // next frame.
            requestCollection.Clear();
        }

        private void OnEntityRemovedEvent(IEntity removedEntity)
        {
            // Dropped before the subclass hook so the entity's requests are not processed at the
            // next late update.
            requestCollection.Remove(removedEntity);

            OnEntityRemoved(removedEntity);
        }

        private class ArbiterEntityBaseRequestData
        {
            private readonly IEntity entity;

            private readonly ProcessingEntityDelegate processRequestAction;

            public IEnumerable<T> Requests => requests;
            private readonly List<T> requests = new List<T>();

            public ArbiterEntityBaseRequestData(IEntity entity, ProcessingEntityDelegate processRequestAction)
            {
                this.entity = entity;
                this.processRequestAction = processRequestAction;
            }

            public void AddRequest(T requestType, bool isHighPrio)
            {
                // A duplicate is ignored even when the later call is high priority, so its
                // position stays the same.
                if (!requests.Contains(requestType))
                {
                    if (isHighPrio)
                    {
                        // Adding A, then B, then high-priority C gives C, A, B; each later
                        // high-priority request goes ahead of earlier ones.
                        requests.Insert(0, requestType);
                    }
                    else
                    {
                        requests.Add(requestType);
                    }
                }
            }

            public void ProcessRequests()
            {
                foreach (T request in requests)
                {
                    processRequestAction.Invoke(request, entity);
                }
            }

            public void ForceDeleteRequest(T value)
            {
                requests.Remove(value);
            }
        }
    }
}
