/*
 * Keeps per-level save records (score, attempts, and the attempted and witnessed-progress flags)
 * in one DataPacket obtained from LocalDataManager. Get creates records lazily from the packet's
 * container for the level id and caches them. Any change made through a record raises its save
 * request, which writes every cached container back into the packet, persists it and raises
 * OnLevelSaved. ResetData and Clear drop entries from both the cache and the packet before saving.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Data;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class LevelSavingService : IService
    {
        /// <summary>
        /// Wraps one level's DataContainer; each setter writes its value and then asks the owning
        /// service to save.
        /// </summary>
        public class LevelSaveData
        {
            const string ATTEMPTED = "ATTEMPTED";
            const string ATTEMPTS = "ATTEMPTS";
            const string SCORE = "SCORE";
            const string WITNESSED_PROGRESS = "WITNESSED_PROGRESS";

            public event Action<LevelSaveData> RequestSaveEvent;

            public DataContainer DataContainer { get; }

            public int Score { get { return DataContainer.GetInt(SCORE, 0); } }
            public int Attempts { get { return DataContainer.GetInt(ATTEMPTS, 0); } }
            public bool Attempted { get { return DataContainer.GetBool(ATTEMPTED); } }
            public bool WitnessedProgress { get { return DataContainer.GetBool(WITNESSED_PROGRESS); } }

            /// <summary>
            /// Compares the score against the level's thresholds from highest to lowest. Example:
            /// with one, two and three stars at 100, 200 and 300, a score of 250 gives 2, and
            /// anything below 100 gives 0.
            /// </summary>
            public int EarnedStars
            {
                get
                {
                    var score = Score;

                    if (score >= levelDatabaseService.GetLevel(id).ThreeStarsScore) 
                        return 3;

                    if (score >= levelDatabaseService.GetLevel(id).TwoStarsScore) 
                        return 2;

                    if (score >= levelDatabaseService.GetLevel(id).OneStarScore) 
                        return 1;

                    return 0;
                }
            }
            readonly Guid id;
            readonly LevelDatabaseService levelDatabaseService;

            public LevelSaveData(Guid id, DataContainer dataContainer, LevelDatabaseService levelDatabaseService)
            {
                this.id = id;
                this.levelDatabaseService = levelDatabaseService;
                DataContainer = dataContainer;
            }

            public void SetScore(int score)
            {
                DataContainer.Set(SCORE, score);
                RequestSaveEvent?.Invoke(this);
            }

            public void TriggerAttempt()
            {
                DataContainer.Set(ATTEMPTED, true);
                RequestSaveEvent?.Invoke(this);
            }

            public void WitnessProgression()
            {
                DataContainer.Set(WITNESSED_PROGRESS, true);
                RequestSaveEvent?.Invoke(this);
            }

            /// <summary>
            /// Reads, increments and writes the count back, then requests a save, so each call
            /// persists immediately.
            /// </summary>
            public void InceaseAttempts()
            {
                int attempts = DataContainer.GetInt(ATTEMPTS);
                attempts++;
                DataContainer.Set(ATTEMPTS, attempts);
                RequestSaveEvent?.Invoke(this);
            }
        }

        public event Action<LevelSaveData> OnLevelSaved;

        public const string DATA_PACKET = "LEVEL_DATA";

        GlobalEvents globalEvents;
        LocalDataManager localDataManager;
        LevelDatabaseService levelDatabaseService;
        DataPacket dataPacket;
        /// <summary>
        /// Cache of the records handed out by Get; HasLoadedData treats a null value as absent.
        /// </summary>
        Dictionary<Guid, LevelSaveData> SaveData;

        public LevelSavingService(LocalDataManager localDataManager, LevelDatabaseService levelDatabaseService, GlobalEvents globalEvents)
        {
            this.globalEvents = globalEvents;
            this.localDataManager = localDataManager;
            this.levelDatabaseService = levelDatabaseService;

            SaveData = new Dictionary<Guid, LevelSaveData>();
            Load();
        }

        public LevelSaveData Get(Guid id)
        {
            if (!HasLoadedData(id))
            {
                // A level with nothing saved gets a fresh container, and the record is subscribed
                // once, when it enters the cache.
                DataContainer dataContainer = dataPacket.GetDataContainer(id.ToString(), new DataContainer(), false);
                SaveData.Add(id, new LevelSaveData(id, dataContainer, levelDatabaseService));
                SaveData[id].RequestSaveEvent += OnRequestedSaveEvent;
            }

            return SaveData[id];
        }

        /// <summary>
        /// After the level is removed and the packet saved, Load fetches the packet again from
        /// LocalDataManager.
        /// </summary>
        public void ResetData(Guid levelID)
        {
            Debug.Log("Resetting data of level " + levelID);
            SaveData.Remove(levelID);
            dataPacket.RemoveKey(levelID.ToString());
            Save();
            Load();
        }

        /// <summary>
        /// With a null record, neither branch below adds anything, so only the optional save runs.
        /// </summary>
        public void Set(Guid id, LevelSaveData levelSaveData, bool save = true)
        {
            // The key and any loaded entry are removed.
            if(levelSaveData == null)
            {
                dataPacket.RemoveKey(id.ToString());
                SaveData.Remove(id);
            }

            if (HasLoadedData(id))
            {
                SaveData[id] = levelSaveData;
            }
            else if (levelSaveData != null)
            {
                SaveData.Add(id, levelSaveData);
                levelSaveData.RequestSaveEvent += OnRequestedSaveEvent;
            }

            if (save) Save();
        }

        public void SetHighscore(Guid id, int score)
        {
            // Only a strictly higher score is stored and announced; an equal score changes
            // nothing.
            if(score > Get(id).Score)
            {
                Get(id).SetScore(score);
                globalEvents.Invoke(new StoredNewHighScoreEvent());
            }
        }

        public void AttemptLevel(Guid id)
        {
            // The count rises and is saved on every call; the attempted flag is set only on the
            // first.
            Get(id).InceaseAttempts();
            if (!Get(id).Attempted)
            {
                Get(id).TriggerAttempt();
            }
        }

        public void WitnessProgress(Guid id)
        {
            if (!Get(id).WitnessedProgress)
            {
                Get(id).WitnessProgression();
            }
        }

        /// <summary>
        /// Writes every cached container into the packet before persisting, so records unchanged
        /// since loading are written back too.
        /// </summary>
        public void Save()
        {
            foreach (var item in SaveData)
            {
                dataPacket.SetObject(item.Key.ToString(), item.Value.DataContainer);
            }

            localDataManager.Save(dataPacket);
        }

        /// <summary>
        /// Empties both the packet and the cache, then persists the empty packet.
        /// </summary>
        public void Clear()
        {
            dataPacket.Clear();
            SaveData.Clear();
            Save();
        }

        bool HasLoadedData(Guid id)
        {
            // A key holding null is removed, so Get can add a fresh record under it.
            if (SaveData.ContainsKey(id))
            {
                if (SaveData[id] == null)
                {
                    SaveData.Remove(id);
                    return false;
                }
                return true;
            }
            return false;
        }

        void Load()
        {
            dataPacket = localDataManager.GetDataPacket(DATA_PACKET);
        }

        /// <summary>
        /// A change to any single record saves the whole packet, not just that level.
        /// </summary>
        void OnRequestedSaveEvent(LevelSaveData levelSaveData)
        {
            Save();
            OnLevelSaved?.Invoke(levelSaveData);
        }
    }
}
