/*
 * NUF state that follows the second level select and completes when a new high score is stored
 * while SnackPartyService reports more than zero stars. The high-score subscription is made before
 * any level setup. If the current level manager is not SnackPartyService, Start reads the second
 * level of the first NUF chunk from the level database, requests the snack party manager and hands
 * that level to the service.
 */
using System;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Data;

using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using UnityEngine;

using Telrotra.Utils.Events;

namespace Turtles
{
    public class NufSecondPizzaPartyState : NUFBaseState
    {
        GlobalEvents globalEvents;
        GlobalServiceLocator serviceLocator;
        SnackPartyService snackPartyService;
        LevelManagerProviderService levelManager;

        public override string StateType { get { return "SECOND_PIZZA_PARTY_STATE"; } }

        public override bool CanStart { get { return base.CanStart && nufService.GetState("SECOND_LEVEL_SELECT_STATE").HasBeenCompleted; } }
        public override bool CanSetStartable { get { return false; } }

        public NufSecondPizzaPartyState(LocalDataManager localDataManager, NUFScopedService nufService) : base(localDataManager, nufService)
        {
        }

        public override void Start()
        {
            base.Start();

            if (!Application.isPlaying)
                return;

            serviceLocator = GlobalServiceLocator.Instance;
            globalEvents = serviceLocator.Get<GlobalEvents>();

            levelManager = serviceLocator.Get<LevelManagerProviderService>();
            snackPartyService = serviceLocator.Get<SnackPartyService>();
            globalEvents.Subscribe<StoredNewHighScoreEvent>(OnStoredNewHighScoreEvent);

            // The as-cast gives null both when another manager type is current and when none is
            // set.
            if (levelManager.CurrentLevelManager as SnackPartyService == null)
            {
                SnackPartyLevelDatabase database = serviceLocator.Get<SnackPartyLevelDatabase>();
                SnackPartyLevelDatabase.LevelsChunk levelsChunk = database.NufLevels[0];
                // Index 1 selects the second level ID of the first NUF chunk, so that chunk must
                // hold at least two IDs.
                Guid guid = levelsChunk.LevelIds[1];
                SnackPartyLevelConfiguration result;
                levelsChunk.TryGetLevel(guid, out result);

                levelManager.DesiredLevelManager = typeof(SnackPartyService);
                snackPartyService.SetLevel(result);
            }
        }

        public override void Stop()
        {
            base.Stop();

            if (!Application.isPlaying)
                return;
            globalEvents.Unsubscribe<StoredNewHighScoreEvent>(OnStoredNewHighScoreEvent);
        }

        public override void ResetCompletion()
        {
            base.ResetCompletion();
        }

        public override void Update()
        {
            base.Update();
        }

        public override void ForceCompletion()
        {
            base.ForceCompletion();
            Stop();
        }

        private void OnStoredNewHighScoreEvent(StoredNewHighScoreEvent obj)
        {
            // A high score with zero stars leaves the state running.
            if (snackPartyService.Stars > 0)
                ForceCompletion();
        }
    }

}
