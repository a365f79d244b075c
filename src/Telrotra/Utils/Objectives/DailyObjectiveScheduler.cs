/*
 * Runs a one-objective-per-day schedule. It reads the objective specifications from
 * DailyObjectives.json, numbers them, and on the first run of each new calendar day picks one at
 * random into a remaining list. A DailyObjectiveCollection owns the live objectives and receives
 * that list through GetNextObjectives. Completing an objective awards and claims it at once,
 * claiming removes it from the remaining list, and the collection's created and progress events
 * are re-raised on this scheduler.
 */
namespace Telrotra.Utils.Objectives
{
    using System;
    using System.Collections.Generic;

    using Telrotra.Utils.Config;
    using Telrotra.Utils.Data;
    using Telrotra.Utils.Events;
    using Telrotra.Utils.Logging;
    using Telrotra.Utils.Parsing.JSON;
    using Telrotra.Utils.Services;
    using Telrotra.Utils.Store;

    using UnityEngine;

    public class DailyObjectiveScheduler : IObjectiveScheduler, IObjectiveCollection, IService
    {
        private LocalDataManager dataManager;
        private List<ObjectiveSpecification> objectSpecifications;
        private List<ObjectiveSpecification> remainingSpecfications;
        private DailyObjectiveCollection objectiveCollection;
        private ConfigDataManagerService configDataManager;
        private const string SCHEDULER_SAVE_DATA_PACKET = "SchedulerPacket";
        private const string OBJECTIVE_SAVE_DATA_PACKET = "DailyObjectivesPacket";
        private const string DAILY_OBJECTIVE_CONFIGURATION = "DailyObjectives.json";
        private const string DAILY_OBJECTIVE_INDEX_KEY = "dailyObjIdx";
        private DataPacket dailySaveData;
        private bool isResetting;

        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers does not
        /// throw.
        /// </summary>
        public event Action<Objective> ObjectiveCompletedEvent = a => { };

        public event Action<Objective> ObjectiveClaimedEvent = a => { };

        public event Action<Objective> ObjectiveCreatedEvent = a => { };

        public event Action<Objective, float> ObjectiveProgressEvent = (a, b) => { };

        public DailyObjectiveScheduler(LocalDataManager dataManager, Wallet wallet, IEventDispatcher eventSystem, ConfigDataManagerService configDataManager, ObjectiveScopeService objectiveScope)
        {
            this.dataManager = dataManager;
            this.configDataManager = configDataManager;
            remainingSpecfications = new List<ObjectiveSpecification>();

            // Constructor order matters. The specifications must exist before CreateDailyObjective
            // picks one, and the collection is built only after the pick, so the remaining list
            // already holds today's spec when the collection is created.
            dailySaveData = dataManager.GetDataPacket(OBJECTIVE_SAVE_DATA_PACKET);
            InitializeObjectSpecifications();
            CreateDailyObjective();

            objectiveCollection = new DailyObjectiveCollection(this, dailySaveData, dataManager, wallet, eventSystem, objectiveScope);
            objectiveCollection.ObjectiveCreatedEvent += obj => { ObjectiveCreatedEvent(obj); };
            objectiveCollection.ObjectiveProgressEvent += (obj, progress) => { ObjectiveProgressEvent(obj, progress); };
        }

        private void InitializeObjectSpecifications()
        {
            DailyObjectivesSet json = JSON.ToObject<DailyObjectivesSet>(configDataManager.GetJSONStringForFileName(DAILY_OBJECTIVE_CONFIGURATION));
            objectSpecifications = json.objectives;
            // Identifiers are assigned in file order from 100 in steps of 100: 100, 200, 300 and
            // so on. Reordering the JSON changes which identifier each spec gets.
            int specId = 100;
            int specIdInc = 100;
            objectSpecifications.ForEach(o =>
            {
                o.UniqueIdentifier = specId;
                specId += specIdInc;
            });
        }

        private void CreateDailyObjective(bool force = false)
        {
            DateTime dNow = DateTime.Now;
            dailySaveData = dataManager.GetDataPacket(SCHEDULER_SAVE_DATA_PACKET);
            int[] oldDateData = dailySaveData.GetIntArray("date");

            // First run with no stored date: record today and, unless forced, stop there, so no
            // objective is picked until a later day.
            if (oldDateData == null)
            {
                dailySaveData.Set("date", new[] { dNow.Year, dNow.Month, dNow.Day });
                if (!force)
                {
                    return;
                }

                // When forced, read back the date just stored so the parsing below has valid
                // input.
                oldDateData = dailySaveData.GetIntArray("date");
            }

            try
            {
                // Time of day is dropped so the comparison works in whole local days. A date
                // stored yesterday makes today greater, while a second run on the same day does
                // nothing unless forced.
                dNow = new DateTime(dNow.Year, dNow.Month, dNow.Day);
                // A stored array with fewer than three entries, or values that form no valid date,
                // throws here and is handled by the catch below.
                DateTime oldDate = new DateTime(oldDateData[0], oldDateData[1], oldDateData[2]);
                if (dNow > oldDate || force)
                {
                    if (objectSpecifications.Count > 0)
                    {
                        // Picks uniformly from all specifications. Range with int arguments
                        // excludes the upper bound, so idx stays within the list.
                        int idx = UnityEngine.Random.Range(0, objectSpecifications.Count);
                        ObjectiveSpecification objectSpecification = objectSpecifications[idx];
                        remainingSpecfications.Add(objectSpecification);

                        dailySaveData.Set(DAILY_OBJECTIVE_INDEX_KEY, idx);
                        dailySaveData.Clear();
                    }

                    dailySaveData.Set("date", new[] { dNow.Year, dNow.Month, dNow.Day });
                    dataManager.Save(dailySaveData);
                }
            }
            catch (Exception e)
            {
                // On failure the packet and today's pick are both cleared, which leaves the
                // scheduler with nothing to hand out.
                LogUtil.Error("[Objectives]", this, e);
                dailySaveData.Clear();
                remainingSpecfications.Clear();
            }
        }

        public List<ObjectiveSpecification> GetNextObjectives(List<Objective> currentObjectives, List<int> usedIds)
        {
            // Returns the live list itself, so changes made by the claim handler or a reset show
            // up in what the caller holds.
            return remainingSpecfications;
        }

        public void ForceReset()
        {
            // The flag separates an outer call from a nested one. The outer call resets the
            // collection. A call arriving while that reset is still running takes the else branch,
            // which drops the current pick and forces a fresh one.
            if (!isResetting)
            {
                isResetting = true;
                objectiveCollection.ForceReset();
                isResetting = false;
            }
            else
            {
                remainingSpecfications.Clear();
                CreateDailyObjective(true);
            }
        }

        public void StopTracking()
        {
            objectiveCollection.StopTracking();
        }

        public void ResumeTracking()
        {
            objectiveCollection.ResumeTracking();
        }

        public void Save()
        {
            dataManager.Save(dailySaveData);
        }

        /// <summary>
        /// Awards and claims in one step. The result tells the caller whether any spec is still
        /// waiting to be handed out.
        /// </summary>
        public bool OnObjectiveCompleted(Objective completedObjective)
        {
            ObjectiveCompletedEvent(completedObjective);
            completedObjective.Award();
            completedObjective.Claim();
            return remainingSpecfications.Count > 0;
        }

        public bool OnObjectiveClaimed(Objective claimedObjective)
        {
            ObjectiveClaimedEvent(claimedObjective);
            // Only the first spec with a matching identifier is removed. The result is true while
            // specs remain.
            for (int i = 0; i < remainingSpecfications.Count; ++i)
            {
                if (remainingSpecfications[i].UniqueIdentifier == claimedObjective.UniqueIdentifier)
                {
                    remainingSpecfications.RemoveAt(i);
                    break;
                }
            }

            return remainingSpecfications.Count > 0;
        }

        public IEnumerable<ObjectiveSpecification> EnumerateAllSpecifications()
        {
            return objectSpecifications;
        }

        public ObjectiveSpecification GetSpecificationForObjective(int identifier)
        {
            // Returns null when no specification has that identifier.
            return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(objectSpecifications, a => a.UniqueIdentifier == identifier));
        }

        public IEnumerable<Objective> CurrentObjectives => objectiveCollection.CurrentObjectives;

        public IObjectiveCollection CurrentObjectiveCollection => objectiveCollection;

        public IObjectiveScheduler CurrentScheduler => this;

        [Serializable]
        private class DailyObjectivesSet
        {
            [UnityEngine.SerializeField]
            public List<ObjectiveSpecification> objectives;
        }
    }
}
