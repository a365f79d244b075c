/*
 * Disables the station as soon as its dependencies are injected, with no state-start hook.
 */
using Telrotra.Utils.NodeCore;

namespace Turtles
{
    public class DisableStationAction : StateAction
    {
        public void InjectDependencies(StationConfigurationExecutor configurationExecutor)
        {
            configurationExecutor.DisableStation();
        }
    }
}
