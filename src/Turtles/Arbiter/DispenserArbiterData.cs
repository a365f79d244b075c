/*
 * Tracks which entities currently want a consumable from one dispenser and caps their number at
 * the level's maximum of concurrent desires for that dispenser's actor type. Entities are added
 * through TryAddUser, looked up with GetTurtleDesire and released with RemoveUser.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Actors;

namespace Turtles.Arbiter
{
    public class DispenserArbiterData
    {
        public IEntity Dispenser { get; }

        public int DesiringTurtleCount => currentDesirers.Count;

        public IEnumerable<Consumable> CreateableConsumables => createableConsumables;

        private readonly List<Consumable> createableConsumables;
        private readonly SnackPartyService snackPartyService;
        private readonly ConsumablesDatabase consumablesDatabase;
        private readonly Dictionary<IEntity, IConsumableData> currentDesirers;
        private readonly string dispenserType;

        /// <summary>
        /// The limit is read from the current level on every check rather than cached, so a level
        /// change applies to the next add.
        /// </summary>
        public bool HasOpenSlot => currentDesirers.Count < snackPartyService.Level.GetMaxConcurrentDesiresPerDispenser(dispenserType);

        public Dictionary<IEntity, IConsumableData> CurrentDesirers => currentDesirers;

        public IConsumableData[] DesiredConsumables
        {
            get
            {
                // Built fresh on each read with one entry per desirer, so two entities wanting the
                // same consumable give two entries.
                var currentDesires = new List<IConsumableData>();
                foreach (KeyValuePair<IEntity, IConsumableData> entry in currentDesirers)
                {
                    currentDesires.Add(entry.Value);
                }
                return currentDesires.ToArray();
            }
        }

        public DispenserArbiterData(SnackPartyService snackPartyService, IEntity dispenser, TappableInfo tappableInfo, ConsumablesDatabase consumablesDatabase)
        {
            this.snackPartyService = snackPartyService;
            this.consumablesDatabase = consumablesDatabase;

            Dispenser = dispenser;
            // The dispenser must be an Actor; otherwise the cast yields null and reading ActorType
            // throws.
            dispenserType = (Dispenser as Actor).ActorType;
            createableConsumables = tappableInfo.GetAvailableConsumables();
            currentDesirers = new Dictionary<IEntity, IConsumableData>();
        }

        public bool TryAddUser(IEntity entity, GenericTurtleInfo genericTurtleInfo, Consumable consumable)
        {
            // An entity that is already registered counts as success and keeps its first
            // consumable, even if a different one is passed now.
            if (currentDesirers.ContainsKey(entity))
            {
                return true;
            }

            if (currentDesirers.Count < snackPartyService.Level.GetMaxConcurrentDesiresPerDispenser(dispenserType))
            {
                currentDesirers.Add(entity, consumablesDatabase.GetConsumableData(consumable));
                return true;
            }

            return false;
        }

        public bool GetTurtleDesire(IEntity entity, out IConsumableData consumableData)
        {
            return currentDesirers.TryGetValue(entity, out consumableData);
        }

        public void RemoveUser(IEntity entity)
        {
            // Null is skipped because Dictionary.Remove throws on a null key.
            if (entity != null)
            {
                currentDesirers.Remove(entity);
            }
        }
    }
}
