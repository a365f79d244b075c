/*
 * Just before its state starts, looks up the challenge entrance registered for the desired level
 * manager and force-activates it. If GetEntrance returns null, nothing is activated.
 */
using Telrotra.Utils.NodeCore;

namespace Turtles
{
    public class RestoreChallengeEntranceFocusAction : StateAction
    {
        private ChallengeEntranceService challengeEntranceService;
        private LevelManagerProviderService levelManagerProviderService;

        public void InjectDependencies(ChallengeEntranceService challengeEntranceService, LevelManagerProviderService levelManagerProviderService)
        {
            this.challengeEntranceService = challengeEntranceService;
            this.levelManagerProviderService = levelManagerProviderService;
        }

        protected override void OnStateWillStart()
        {
            base.OnStateWillStart();

            var entrance = challengeEntranceService.GetEntrance(levelManagerProviderService.DesiredLevelManager);
            if (entrance != null)
            {
                entrance.ForceActivate();
            }
        }
    }
}
