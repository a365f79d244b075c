/*
 * NUF state that follows the reward loop. During play, Start asks the level manager provider for
 * SnackPartyService and waits for that service's started-running event. The event completes the
 * state, and completion stops it, which detaches the handler.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Data;

using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class NufSecondLevelSelectState : NUFBaseState
    {
        SnackPartyService snackPartyService;
        GlobalServiceLocator serviceLocator;
        LevelManagerProviderService levelManager;

        public override string StateType { get { return "SECOND_LEVEL_SELECT_STATE"; } }

        public override bool CanStart { get { return base.CanStart && nufService.GetState("REWARD_LOOP_STATE").HasBeenCompleted; } }
        public override bool CanSetStartable { get { return false; } }

        public NufSecondLevelSelectState(LocalDataManager localDataManager, NUFScopedService nufService) : base(localDataManager, nufService)
        {
        }

        public override void Start()
        {
            base.Start();

            // In edit mode the services are never fetched, and Stop returns early in the same way,
            // so it never touches the unset service.
            if (!Application.isPlaying)
                return;

            serviceLocator = GlobalServiceLocator.Instance;
            levelManager = serviceLocator.Get<LevelManagerProviderService>();

            snackPartyService = serviceLocator.Get<SnackPartyService>();

            levelManager.DesiredLevelManager = typeof(SnackPartyService);

            snackPartyService.LevelManagerStartedRunningEvent += OnLevelManagerStartedRunningEvent;
        }

        public override void Stop()
        {
            base.Stop();

            if (!Application.isPlaying)
                return;
            snackPartyService.LevelManagerStartedRunningEvent -= OnLevelManagerStartedRunningEvent;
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
            // Stopping after completion detaches the started-running handler.
            Stop();
        }

        private void OnLevelManagerStartedRunningEvent()
        {
            ForceCompletion();
        }
    }
}
