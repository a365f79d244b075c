/*
 * Grants or refuses turtle requests for desires and chilling, tracking desire slots per dispenser
 * and which turtles are idle. Turtles call the Request methods, which queue a request with a
 * priority flag and ProcessRequest as its handler. The handler returns whether the request was
 * granted. OnStart builds one DispenserArbiterData per entity tagged DISPENSER and loads the
 * level's first-request turtle and consumable list; OnStop drops the dispensers. Desires are
 * granted only below the level's maximum concurrent count, with listed priority consumables handed
 * out before random picks. Chilling turtles are timestamped, so long idleness makes their next
 * desire request high priority.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Services;
using Turtles.Arbiter;
using UnityEngine;
using UnityEngine.Serialization;

namespace Turtles
{
    // The job of the Arbiter is to manage "requests".
    // Requests must be approved by the Arbiter before they are processed.
    // This is a more optimal way of doing certain things that need randomization choices and which happen frequently
    public class SnackPartyArbiterService : AbstractArbiterService<RequestType>
    {
        private readonly ConsumablesDatabase consumablesDatabase;
        private readonly SnackPartyService snackPartyService;

        private readonly EntityAnyTagFilter dispenserFilter;

        /// <summary>
        /// Turtle named by the level to receive the first request; set to null once that turtle is
        /// served.
        /// </summary>
        private TurtleName? turtleWithElevatedPrio;
        /// <summary>
        /// Ordered level list: index 0 is kept for the elevated turtle while it is pending, and
        /// other turtles take index 1.
        /// </summary>
        private List<Consumable> consumablesWithElevatedPrio;
        
        /// <summary>
        /// Time.time at which each turtle started chilling; the entry is removed when the turtle is
        /// granted a desire.
        /// </summary>
        private Dictionary<IEntity, float> chillingTurtlesTimestamps;
        /// <summary>
        /// Empty until OnStart, so desire queries before start or after stop find nothing.
        /// </summary>
        private DispenserArbiterData[] dispenserCollection;

        public SnackPartyArbiterService(SnackPartyService snackPartyService, UnityCallbackService unityCallbackService, EntityDatabase entityDatabase,
            ConsumablesDatabase consumablesDatabase) : base(unityCallbackService, entityDatabase)
        {
            this.consumablesDatabase = consumablesDatabase;
            this.snackPartyService = snackPartyService;

            dispenserFilter = new EntityAnyTagFilter(entityDatabase, "DISPENSER");
            dispenserCollection = new DispenserArbiterData[0];
            chillingTurtlesTimestamps = new Dictionary<IEntity, float>();
        }

        #region Interface Implementations

        public bool IsChilling(IEntity turtleEntity)
        {
            return chillingTurtlesTimestamps.ContainsKey(turtleEntity);
        }

        #endregion

        #region External Accessor Methods

        public bool HasDesire(IEntity entity)
        {
            return GetDesire(entity, out _);
        }

        /// <summary>
        /// Returns the first dispenser's answer for the entity, in the order the filter enumerated
        /// dispensers at start.
        /// </summary>
        public bool GetDesire(IEntity entity, out IConsumableData consumableData)
        {
            foreach (var dispenserArbiter in dispenserCollection)
            {
                if (dispenserArbiter.GetTurtleDesire(entity, out consumableData))
                {
                    return true;
                }
            }

            consumableData = null;
            return false;
        }

        /// <summary>
        /// Matches dispensers by reference. A matching dispenser with no desiring turtles ends the
        /// search with false and null desires.
        /// </summary>
        public bool DoesDispenserHaveDesires(IEntity dispenserEntity, out IConsumableData[] desires)
        {
            foreach (var dispenserArbiter in dispenserCollection)
            {
                if ((object)dispenserArbiter.Dispenser == (object)dispenserEntity)
                {
                    if (dispenserArbiter.DesiringTurtleCount <= 0)
                    {
                        break;
                    }

                    desires = dispenserArbiter.DesiredConsumables;
                    return true;
                }
            }

            desires = null;
            return false;
        }
        
        #endregion

        #region External Request Methods

        public void RequestForcedDesire(IEntity turtleEntity)
        {
            var forcedRequestsCount = GetRequestCount(RequestType.ForcedDesireConsumable);

            // Forced requests keep the level minimum: e.g. with a minimum of 2, one desiring
            // turtle and no pending forced request, one is added; with one already pending, none
            // is added.
            if (DesiringTurtlesCount() + forcedRequestsCount < snackPartyService.Level.GetMinConcurrentDesires())
            {
                AddRequest(turtleEntity, RequestType.ForcedDesireConsumable, true, ProcessRequest);
                forcedRequestsCount += 1;
            }

            // The elevated turtle always gets a forced request. One pending forced request is
            // removed first, which may be the one just added above for this same turtle.
            if (turtleWithElevatedPrio.HasValue && this.GetInfo<GenericTurtleInfo>(turtleEntity).turtleName == turtleWithElevatedPrio.Value)
            {
                if (forcedRequestsCount > 0)
                {
                    TryRemoveRequestByType(RequestType.ForcedDesireConsumable);
                }

                AddRequest(turtleEntity, RequestType.ForcedDesireConsumable, true,
                    (requestType, entity) => ProcessRequest(requestType, entity));
            }
        }

        public void RequestConsumableDesire(IEntity turtleEntity)
        {
            var isChillingTooLong = false;
            if (chillingTurtlesTimestamps.TryGetValue(turtleEntity, out var chillingTimestamp))
            {
                // High priority after chilling at least the level maximum, e.g. max 8s, chilled at
                // 10s, now 19s: 9 >= 8.
                isChillingTooLong = snackPartyService.Level.GetMaxTimeWithoutDesires() <= Time.time - chillingTimestamp;
            }

            AddRequest(turtleEntity, RequestType.DesireConsumable, isChillingTooLong, ProcessRequest);
        }

        /// <summary>
        /// Clears the entity from every dispenser, since the caller does not know which one holds
        /// it.
        /// </summary>
        public void RemoveDesire(IEntity entity)
        {
            foreach (var dispenserArbiter in dispenserCollection)
            {
                dispenserArbiter.RemoveUser(entity);
            }
        }

        public void RequestChilling(IEntity turtleEntity)
        {
            AddRequest(turtleEntity, RequestType.Chilling, isHighPrio: false, ProcessRequest);
        }

        #endregion

        #region Abstract Overrides

        protected override void OnStart()
        {
            // May be null, in which case every turtle draws from index 0 of the priority list.
            turtleWithElevatedPrio = snackPartyService.Level.TurtleWithFirstRequest;

            if (snackPartyService.Level.FirstConsumableRequests == null)
            {
                consumablesWithElevatedPrio = new List<Consumable>();
            }
            else
            {
                consumablesWithElevatedPrio = new List<Consumable>(snackPartyService.Level.FirstConsumableRequests);
            }

            // Drops NONE entries; i-- keeps the index on the element shifted down by RemoveAt, so
            // none is skipped.
            for (var i = 0; i < consumablesWithElevatedPrio.Count; i++)
            {
                if (consumablesWithElevatedPrio[i] == Consumable.NONE ||
                    string.IsNullOrEmpty(consumablesWithElevatedPrio[i].ToString()))
                {
                    consumablesWithElevatedPrio.RemoveAt(i);
                    i--;
                }
            }

            // Sized from the filter at start; dispensers tagged later are not included until the
            // next OnStart.
            dispenserCollection = new DispenserArbiterData[dispenserFilter.Count];

            var index = 0;
            foreach (var dispenser in dispenserFilter)
            {
                dispenserCollection[index] = new DispenserArbiterData(snackPartyService, dispenser, this.GetInfo<TappableInfo>(dispenser), consumablesDatabase);
                index += 1;
            }
        }

        /// <summary>
        /// Only the dispensers and elevated turtle are cleared; chilling timestamps and the
        /// priority list are left as they are.
        /// </summary>
        protected override void OnStop()
        {
            turtleWithElevatedPrio = null;
            dispenserCollection = new DispenserArbiterData[0];
        }

        protected override void OnEntityRemoved(IEntity removedEntity)
        {
            RemoveDesire(removedEntity);
        }

        #endregion

        #region Request Processing Methods

        /// <summary>
        /// Unknown request types log a warning and count as refused.
        /// </summary>
        private bool ProcessRequest(RequestType request, IEntity entity)
        {
            switch (request)
            {
                case RequestType.Chilling:
                    return ProcessChilling(entity);
                case RequestType.DesireConsumable:
                case RequestType.ForcedDesireConsumable:
                    var desired = ProcessDesiring(entity);
                    if (desired)
                    {
                        // Clearing the timestamp means the next chill records a fresh start time.
                        chillingTurtlesTimestamps.Remove(entity);
                    }
                    return desired;
            }

            Debug.LogWarning("Arbiter can't yet handle the " + request + " request type.");
            return false;
        }

        private bool ProcessDesiring(IEntity entity)
        {
            // Don't process any new desires if max concurrent desires are already reached
            if (DesiringTurtlesCount() >= snackPartyService.Level.GetMaxConcurrentDesires())
            {
                return false;
            }
            
            // Get Info component, remove request from queue and do nothing if it does not exist
            var infoComponent = this.GetInfo<GenericTurtleInfo>(entity);
            if (infoComponent == null)
            {
                return false;
            }

            // Filter open dispensers with space in queue
            var openDispensers = new Dictionary<DispenserArbiterData, HashSet<Consumable>>();
            var createableConsumables = new HashSet<Consumable>();
            for (var i = 0; i < dispenserCollection.Length; i++)
            {
                if (dispenserCollection[i].HasOpenSlot)
                {
                    var createableDispenserConsumables = new HashSet<Consumable>(dispenserCollection[i].CreateableConsumables);
                    openDispensers.Add(dispenserCollection[i], createableDispenserConsumables);
                    createableConsumables.UnionWith(createableDispenserConsumables);
                }
            }

            // Priority consumables are tried first and may use any dispenser, open or not. The
            // list entry is consumed even when that attempt fails, after which a random pick is
            // tried.
            if (ProcessElevatedPrioConsumable(entity)) return true; 
            // Do nothing if no dispensers are open
            // Add turtle to dispenser queue if it has valid order
            if (createableConsumables.Count > 0)
            {
                // Comparing a nullable with a plain value is false when no elevated turtle is set.
                var shouldRemoveElevatedPrio =
                    turtleWithElevatedPrio == infoComponent.turtleName;
                // The random pick is limited to consumables some open dispenser can make, so the
                // search below always finds a dispenser.
                var consumable = snackPartyService.Level.GetRandomConsumable(infoComponent.turtleName,
                    createableConsumables);
                foreach (var dispenser in openDispensers)
                {
                    if (dispenser.Value.Contains(consumable))
                    {
                        // Only the first capable open dispenser is tried, and its result is
                        // returned as is.
                        var requestResult = dispenser.Key.TryAddUser(entity, infoComponent, consumable);

                        if (requestResult && shouldRemoveElevatedPrio)
                        {
                            turtleWithElevatedPrio = null;
                        }
                        
                        return requestResult;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// E.g. list [A,B,C] with turtle X elevated and pending: turtle Y asking gets B, leaving
        /// [A,C]; X asking then gets A, and the elevated turtle is cleared. If only A remains, Y
        /// gets nothing here.
        /// </summary>
        private bool ProcessElevatedPrioConsumable(IEntity entity)
        {
            if (consumablesWithElevatedPrio.Count > 0)
            {
                var infoComponent = this.GetInfo<GenericTurtleInfo>(entity);
                var priorityConsumable = Consumable.NONE;
                var shouldRemoveElevatedPrio =
                    turtleWithElevatedPrio == infoComponent.turtleName;
                if (turtleWithElevatedPrio != null && !shouldRemoveElevatedPrio)
                {
                    if (consumablesWithElevatedPrio.Count > 1)
                    {
                        priorityConsumable = consumablesWithElevatedPrio[1];
                        consumablesWithElevatedPrio.RemoveAt(1);
                    }
                }
                else
                {
                    priorityConsumable = consumablesWithElevatedPrio[0];
                    consumablesWithElevatedPrio.RemoveAt(0);
                }

                // NONE means no entry was handed out, so the caller falls back to a random desire.
                if (priorityConsumable == Consumable.NONE) return false;

                // Uses the first dispenser able to create the consumable, whether or not it has an
                // open slot.
                foreach (var dispenserArbiter in dispenserCollection)
                {
                    foreach (var repsonse in dispenserArbiter.CreateableConsumables)
                    {
                        if (repsonse == priorityConsumable)
                        {
                            var requestResult = dispenserArbiter.TryAddUser(entity, infoComponent, priorityConsumable);
                            // Cleared whenever the elevated turtle took index 0, even if
                            // TryAddUser refused.
                            if (shouldRemoveElevatedPrio)
                            {
                                turtleWithElevatedPrio = null;
                            }
                        
                            return requestResult;
                        }
                    }
                }
            }

            return false;
        }

        private bool ProcessChilling(IEntity entity)
        {
            // Only turtles with no desire and no existing entry start chilling, so the original
            // timestamp is kept on repeat requests.
            if (!HasDesire(entity) && !chillingTurtlesTimestamps.ContainsKey(entity))
            {
                chillingTurtlesTimestamps.Add(entity, Time.time);
                return true;
            }

            return false;
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Sums desiring turtles over all dispensers; this total is compared against the level's
        /// minimum and maximum concurrent desires.
        /// </summary>
        private int DesiringTurtlesCount()
        {
            var dispenserCount = dispenserCollection.Length;
            var desiringTurtlesCount = 0;
            for (var i = 0; i < dispenserCount; i++)
            {
                desiringTurtlesCount += dispenserCollection[i].DesiringTurtleCount;
            }

            return desiringTurtlesCount;
        }

        #endregion
    }
}
