/*
 * On entering its state, resets the data of the level manager that was current when dependencies
 * were injected; a later change of current manager is not seen here.
 */
using Telrotra.Utils.NodeCore;

namespace Turtles
{
    public class ResetLevelData : StateAction
    {
        ILevelManager levelManager;

        public void InjectDependencies(LevelManagerProviderService levelManagerProviderService)
        {
            levelManager = levelManagerProviderService.CurrentLevelManager;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();

            levelManager.ResetLevelData();
        }
    }
}
