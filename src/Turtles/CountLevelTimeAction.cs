/*
 * Starts the current level manager's time counter when its scope starts, and pauses it when the
 * scope stops. The manager is captured once at injection, so a later change of CurrentLevelManager
 * is not followed.
 */
using Telrotra.Utils.NodeCore;

namespace Turtles
{
    public class CountLevelTimeAction : ScopedStateAction<CountLevelTimeAction>
    {
        private ILevelManager levelTimeManager;

        public void InjectDependencies(LevelManagerProviderService levelManagerProviderService)
        {
            levelTimeManager = levelManagerProviderService.CurrentLevelManager;
        }

        protected override void OnScopeStarted()
        {
            base.OnScopeStarted();
            levelTimeManager.StartCountingTime();
        }

        protected override void OnScopeStopped()
        {
            base.OnScopeStopped();
            levelTimeManager.PauseCountingTime();
        }
    }
}
