/*
 * Disables the substations chosen by configuration at dependency injection time, not on state
 * start.
 */
using Telrotra.Utils.NodeCore;

namespace Turtles
{
    public class DisableSubstationsByConfigAction : StateAction
    {
        public void InjectDependencies(StationConfigurationExecutor configurationExecutor)
        {
            configurationExecutor.DisableSubstationsByConfig();
        }
    }
}
