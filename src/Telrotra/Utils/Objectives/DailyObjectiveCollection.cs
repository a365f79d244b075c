/*
 * Keeps the scheduler's daily objectives alive as Objective instances, listens to their progress,
 * completion and claim events, and writes their state to the shared save packet after each change.
 * The constructor first restores the saved objectives and claimed identifiers, then asks the
 * scheduler for more. Claiming an objective removes it, records its identifier and asks the
 * scheduler again. The current list and the claimed identifiers are passed to the scheduler on
 * every request and are saved together, so both must stay in step with the objectives that are
 * subscribed.
 */
namespace Telrotra.Utils.Objectives
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Telrotra.Utils.Data;
    using Telrotra.Utils.Events;
    using Telrotra.Utils.Logging;
    using Telrotra.Utils.Store;

    /// <summary>
    /// Holds the daily objectives the scheduler hands out, tracks them and keeps them with the
    /// claimed identifiers in the scheduler's save packet, so they survive a restart on the same
    /// day and are dropped when the scheduler clears the packet for a new day.
    /// </summary>
    public class DailyObjectiveCollection : IObjectiveCollection
    {
        private const string OBJECTIVES_KEY = "objectives";
        private const string CLAIMED_IDS_KEY = "claimedIds";

        private readonly DailyObjectiveScheduler scheduler;
        private readonly DataPacket saveData;
        private readonly LocalDataManager dataManager;
        private readonly Wallet wallet;
        private readonly IEventDispatcher eventSystem;

        private readonly List<Objective> currentObjectives = new List<Objective>();
        private readonly List<int> claimedIds = new List<int>();
        /// <summary>
        /// New objectives start tracking only while this is true, so objectives added after
        /// StopTracking stay idle until ResumeTracking.
        /// </summary>
        private bool isTracking = true;

        public event Action<Objective> ObjectiveCompletedEvent = a => { };
        public event Action<Objective> ObjectiveClaimedEvent = a => { };
        public event Action<Objective> ObjectiveCreatedEvent = a => { };
        public event Action<Objective, float> ObjectiveProgressEvent = (a, b) => { };

        public IEnumerable<Objective> CurrentObjectives => currentObjectives;

        public IObjectiveScheduler CurrentScheduler => scheduler;

        public DailyObjectiveCollection(DailyObjectiveScheduler scheduler, DataPacket saveData, LocalDataManager dataManager, Wallet wallet, IEventDispatcher eventSystem, ObjectiveScopeService objectiveScope)
        {
            this.scheduler = scheduler;
            this.saveData = saveData;
            this.dataManager = dataManager;
            this.wallet = wallet;
            this.eventSystem = eventSystem;

            // Load must run first, so the scheduler sees the restored objectives and claimed
            // identifiers and does not hand them out again.
            Load();
            AddNextObjectives();
        }

        /// <summary>
        /// Drops the current objectives and lets the scheduler pick anew.
        /// </summary>
        public void ForceReset()
        {
            foreach (Objective objective in currentObjectives)
            {
                // Remove only unsubscribes and stops tracking, and the list is cleared afterwards,
                // because removing from it inside the loop would break the enumeration.
                Remove(objective);
            }
            currentObjectives.Clear();
            claimedIds.Clear();

            scheduler.ForceReset();
            AddNextObjectives();
        }

        public void StopTracking()
        {
            isTracking = false;
            foreach (Objective objective in currentObjectives)
            {
                objective.StopTracking();
            }
        }

        public void ResumeTracking()
        {
            isTracking = true;
            foreach (Objective objective in currentObjectives)
            {
                objective.StartTracking();
            }
        }

        public void Save()
        {
            // Each objective's own container is saved, and it carries the identifier, so Load can
            // find the specification again.
            saveData.Set(OBJECTIVES_KEY, currentObjectives.Select(o => o.Data).ToArray());
            saveData.Set(CLAIMED_IDS_KEY, claimedIds.ToArray());
            dataManager.Save(saveData);
        }

        /// <summary>
        /// Saved objectives whose specification is no longer configured are dropped.
        /// </summary>
        private void Load()
        {
            // Missing keys give empty arrays, so a fresh packet loads no objectives.
            claimedIds.AddRange(saveData.GetIntArray(CLAIMED_IDS_KEY, new int[0]));

            foreach (DataContainer data in saveData.GetDataContainerArray(OBJECTIVES_KEY, new DataContainer[0], false))
            {
                ObjectiveSpecification specification = scheduler.GetSpecificationForObjective(Objective.GetIdentifier(data));
                if (specification == null)
                {
                    continue;
                }
                // The saved container is reused, so progress and the award and claim flags carry
                // on. A restored objective that had already reached its target is not tracked
                // again, because StartTracking refuses completed ones.
                Add(specification, data);
            }
        }

        private void AddNextObjectives()
        {
            bool added = false;
            // A copy, since the scheduler may hand out its own live list.
            foreach (ObjectiveSpecification specification in scheduler.GetNextObjectives(currentObjectives, claimedIds).ToList())
            {
                // This guards against a scheduler that returns claimed or already held
                // identifiers, which would otherwise give two objectives with one identifier.
                if (claimedIds.Contains(specification.UniqueIdentifier) ||
                    currentObjectives.Any(o => o.UniqueIdentifier == specification.UniqueIdentifier))
                {
                    continue;
                }

                Objective objective = Add(specification, new DataContainer());
                if (objective != null)
                {
                    added = true;
                    ObjectiveCreatedEvent(objective);
                }
            }

            // Saves only when something was added, so a construction with nothing new writes
            // nothing.
            if (added)
            {
                Save();
            }
        }

        private Objective Add(ObjectiveSpecification specification, DataContainer data)
        {
            Objective objective;
            try
            {
                // A specification whose type is missing, abstract or not an Objective throws
                // ArgumentException. The error is logged and that objective is skipped rather than
                // failing the whole collection.
                objective = Objective.Create(specification, data, wallet, eventSystem);
            }
            catch (ArgumentException e)
            {
                LogUtil.Error("[Objectives]", this, e.Message);
                return null;
            }

            // Handlers are attached before tracking starts, so progress made as soon as tracking
            // begins is already reported.
            objective.ProgressEvent += OnObjectiveProgress;
            objective.CompletedEvent += OnObjectiveCompleted;
            objective.ClaimedEvent += OnObjectiveClaimed;
            currentObjectives.Add(objective);

            if (isTracking)
            {
                objective.StartTracking();
            }
            return objective;
        }

        private void Remove(Objective objective)
        {
            objective.StopTracking();
            objective.ProgressEvent -= OnObjectiveProgress;
            objective.CompletedEvent -= OnObjectiveCompleted;
            objective.ClaimedEvent -= OnObjectiveClaimed;
        }

        private void OnObjectiveProgress(Objective objective, float progress)
        {
            ObjectiveProgressEvent(objective, progress);
            Save();
        }

        /// <summary>
        /// The scheduler decides what a completion does; the daily one awards and claims at once.
        /// </summary>
        private void OnObjectiveCompleted(Objective objective)
        {
            ObjectiveCompletedEvent(objective);
            scheduler.OnObjectiveCompleted(objective);
            Save();
        }

        /// <summary>
        /// A claimed objective leaves the collection and its identifier is kept, so it is not
        /// handed out again until the scheduler clears the day.
        /// </summary>
        private void OnObjectiveClaimed(Objective objective)
        {
            // Unsubscribed before it leaves the list, so the collection stops reacting to the
            // claimed objective.
            Remove(objective);
            currentObjectives.Remove(objective);
            // Recorded before AddNextObjectives, so both the scheduler and the duplicate check
            // treat it as claimed.
            claimedIds.Add(objective.UniqueIdentifier);

            ObjectiveClaimedEvent(objective);
            scheduler.OnObjectiveClaimed(objective);
            AddNextObjectives();
            // Saves even when no new objective was added, so the claim itself is persisted.
            Save();
        }
    }
}
