/*
 * Tracks the current set of Snack Party challenge levels and their positions, which start at 1. On
 * construction, and whenever the set expires with no reward snippet left to claim, it rebuilds
 * ChallengeProgressionData from the progression DataPacket. If no levels are available, it picks a
 * new set: the first NUF chunk that still has a level without stars, otherwise a random chunk
 * chosen with the previously played ids. NewSnackPartyChallengesEvent reports each rebuild.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Telrotra.Utils.Services;
using Telrotra.Utils.Data;
using System.Linq;
using Telrotra.Utils.NUF;

namespace Turtles
{
    public class PlayerProgressionService : IBootstrapService
    {
        public event Action NewSnackPartyChallengesEvent;
        public ChallengeProgressionData SnackParty { get; private set; }

       
        public const string SNACK_PARTY_DATA = "SNACK_PARTY_DATA";

        public const string DATA_PACKET = "PROGRESSION_DATA";

        public bool HasClaimableRewardSnippetAvailable 
        {
            get
            {
                return SnackParty.HasClaimableRewardSnippetAvailable;
            }
        }

        public bool HasChallengeTimer
        {
            get
            {
                // True whenever the progression data holds an expiration time.
                return SnackParty.ExpirationTime != null;
            }
        }

        LevelSavingService levelSavingService;
        LevelDatabaseService levelDatabaseService;
        LocalDataManager localDataManager;
        UnityCallbackService unityCallbackService;
        TurtleCurrencyService turtleCurrencyService;
        NUFScopedService nufScopedService;

        /// <summary>
        /// Maps each available level id to its position, starting at 1; it is rebuilt on every
        /// load.
        /// </summary>
        Dictionary<Guid, int> IndexOfLevel = new Dictionary<Guid, int>();

        DataPacket dataPacket;
        public PlayerProgressionService(LevelSavingService levelSavingService, LocalDataManager localDataManager, LevelDatabaseService levelDatabaseService, UnityCallbackService unityCallbackService,
            TurtleCurrencyService turtleCurrencyService, LevelManagerProviderService levelManagerProviderService, NUFScopedService nufScopedService)
        {
            this.levelSavingService = levelSavingService;
            this.levelDatabaseService = levelDatabaseService;
            this.localDataManager = localDataManager;
            this.unityCallbackService = unityCallbackService;
            this.turtleCurrencyService = turtleCurrencyService;
            this.nufScopedService = nufScopedService;
            // The update subscription lasts until Dispose.
            unityCallbackService.UpdateEvent += OnUpdateEvent;
            dataPacket = localDataManager.GetDataPacket(DATA_PACKET);
           
            LoadChallengeData();
        }

        public void Dispose()
        {
            unityCallbackService.UpdateEvent -= OnUpdateEvent;
        }

        /// <summary>
        /// Only Snack Party has progression data; every other challenge value gives null.
        /// </summary>
        public ChallengeProgressionData GetChallengeData(Challenge challenge)
        {
            switch (challenge)
            {
                case Challenge.SNACK_PARTY:
                    return SnackParty;
                case Challenge.SEWER_ASSAULT:
                    return null;
                case Challenge.OOZESQUITO_ESCAPE:
                    return null;
                default:
                    return null;
            }
        }

        void LoadChallengeData()
        {
            // The previous data is disposed before a new instance is read from the same packet.
            if (SnackParty != null)
            {
                SnackParty.Dispose();
            }
            SnackParty = new ChallengeProgressionData(dataPacket, SNACK_PARTY_DATA, levelSavingService, levelDatabaseService, localDataManager, turtleCurrencyService, nufScopedService);
            IndexOfLevel.Clear();
          
            // Saved levels are kept and only indexed; a new set is generated only when none are
            // available. Example: three saved ids get positions 1, 2 and 3.
            if (SnackParty.AvailableLevels == 0)
            {
                GenerateNewLevels(SnackParty);
            }
            else
            {
                 for(int i = 0; i < SnackParty.AvailableLevelIDs.Count; i++)
                {
                    IndexOfLevel.Add(SnackParty.AvailableLevelIDs[i], i + 1);
                }
            }

            NewSnackPartyChallengesEvent?.Invoke();
        }

        void GenerateNewLevels(ChallengeProgressionData challengeProgression)
        {
            // Chunks are walked in order, and the first chunk with any level at zero stars is
            // registered whole. A NUF chunk needs at least two ids and takes a third position only
            // if it has one.
            foreach (var levelsChunk in levelDatabaseService.SnackPartyLevelDatabase.NufLevels)
            {
                foreach (var level in levelsChunk.Levels)
                {
                    if (levelSavingService.Get(level.GUID).EarnedStars == 0)
                    {
                        challengeProgression.RegisterAvailableLevels(levelsChunk.LevelIds);
                        IndexOfLevel.Add(levelsChunk.LevelIds[0], 1);
                        IndexOfLevel.Add(levelsChunk.LevelIds[1], 2);
                        if (levelsChunk.LevelIds.Length >= 3) IndexOfLevel.Add(levelsChunk.LevelIds[2], 3);
                        NewSnackPartyChallengesEvent?.Invoke();
                        return;
                    }
                }
            }

            // Reached only when every NUF level has at least one star. The random chunk must hold
            // at least three ids, and GetRandomLevels is given the previously played ids.
            SnackPartyLevelDatabase.LevelsChunk chunk = levelDatabaseService.SnackPartyLevelDatabase.GetRandomLevels(new List<Guid>(challengeProgression.PreviousLevelIDs).ToArray());

            IndexOfLevel.Add(chunk.LevelIds[0], 1);
            IndexOfLevel.Add(chunk.LevelIds[1], 2);
            IndexOfLevel.Add(chunk.LevelIds[2], 3);

            // Reset scores of all new levels before registering them, so the set counts from zero
            foreach (var levelId in chunk.LevelIds)
            {
                // NUF levels are skipped here, so their saved stars survive.
                if (!levelDatabaseService.IsNUFLevel(levelId))
                {
                    levelSavingService.ResetData(levelId);
                }
            }

            challengeProgression.RegisterAvailableLevels(chunk.LevelIds);
        }

        void OnUpdateEvent()
		{
            // Checked every frame; once SecondsLeft goes negative and no snippets are left to
            // claim, the whole challenge data is rebuilt and a new set may be generated.
            if(SnackParty != null && SnackParty.SecondsLeft < 0.0f && !SnackParty.HasClaimableRewardSnippetAvailable)
            {
                LoadChallengeData();
            }
        }

        /// <summary>
        /// Ids outside the current set return 0, since positions start at 1.
        /// </summary>
        public int GetLevelIndexFromGUID(Guid guid)
        {
            int level = 0;
            IndexOfLevel.TryGetValue(guid, out level);

            return level;
        }


    }
}
