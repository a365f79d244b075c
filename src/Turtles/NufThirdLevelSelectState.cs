/*
 * NUF state that follows the second pizza party. During play, Start clears the WITNESSED_PROGRESS
 * flag in the LEVEL_DATA container of the second available snack party level, requests the snack
 * party level manager and subscribes to the level select animations event. When that event
 * arrives, it sets the claimable snippet amount from the settings and completes. Completion stops
 * the state, which unsubscribes.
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
    public class NufThirdLevelSelectState : NUFBaseState
    {
        GlobalServiceLocator serviceLocator;
        CouponSnippetSettings couponSnippetSettings;

        PlayerProgressionService playerProgressionService;
        LevelManagerProviderService levelManager;
        GlobalEvents globalEvents;


        private bool animationFinished = false;

        public override string StateType { get { return "THIRD_LEVEL_SELECT_STATE"; } }

        public override bool CanStart { get { return base.CanStart && nufService.GetState("SECOND_PIZZA_PARTY_STATE").HasBeenCompleted; } }
        public override bool CanSetStartable { get { return false; } }

        public NufThirdLevelSelectState(LocalDataManager localDataManager, NUFScopedService nufService) : base(localDataManager, nufService)
        {
        }

        public override void Start()
        {
            base.Start();

            if (!Application.isPlaying)
                return;

            serviceLocator = GlobalServiceLocator.Instance;

            playerProgressionService = serviceLocator.Get<PlayerProgressionService>();
            // The container is looked up by the second level ID's string, so the snack party set
            // needs at least two available levels when this runs.
            localDataManager.GetDataPacket("LEVEL_DATA").GetDataContainer(playerProgressionService.SnackParty.AvailableLevelIDs[1].ToString()).Set("WITNESSED_PROGRESS", false);

            couponSnippetSettings = serviceLocator.Get<CouponSnippetSettings>();
            levelManager = serviceLocator.Get<LevelManagerProviderService>();
            globalEvents = serviceLocator.Get<GlobalEvents>();

            levelManager.DesiredLevelManager = typeof(SnackPartyService);

            globalEvents.Subscribe<LevelSelectAnimationsFinishedEvent>(OnAnimationFinished);
        }

        public override void Stop()
        {
            base.Stop();

            if (!Application.isPlaying)
                return;
            globalEvents.Unsubscribe<LevelSelectAnimationsFinishedEvent>(OnAnimationFinished);
        }

        public override void ResetCompletion()
        {
            base.ResetCompletion();
        }

        public override void Update()
        {
            base.Update();

            if (animationFinished == false)
                return;
        }

        public override void ForceCompletion()
        {
            base.ForceCompletion();
            Stop();
        }

        private void OnAnimationFinished(LevelSelectAnimationsFinishedEvent e)
        {
            animationFinished = true;
            // This replaces any pending claimable count instead of adding to it; a positive amount
            // also sets ReceivedNewCouponSnippetsDuringThisSession.
            playerProgressionService.SnackParty.SetClaimableCouponSnippetAmount(couponSnippetSettings.GetNufSnippetAmount);
            ForceCompletion();
        }
    }

}
