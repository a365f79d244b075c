/*
 * Sets the pause service's GameIsPaused flag for as long as the owning state runs: true just
 * before the state starts, and false once it stops. InjectDependencies must be called before the
 * state starts.
 */
using Telrotra.Utils.NodeCore;

namespace Turtles
{
    public class ActivatePauseStateAction : StateAction
    {
        private AndroidPausedService pauseService;

        public void InjectDependencies(AndroidPausedService pauseService)
        {
            this.pauseService = pauseService;
        }

        protected override void OnStateWillStart()
        {
            pauseService.GameIsPaused = true;
            base.OnStateWillStart();
        }

        protected override void OnStateStopped()
        {
            pauseService.GameIsPaused = false;
            base.OnStateStopped();
        }
    }
}
