/*
 * Builds the PingServer service from the ping settings in the Configuration asset and runs its
 * pings on the CoroutineService taken from the same injector.
 */
using Telrotra.Utils.Config;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Server
{
    public class PingServerFactory : IServiceFactory<PingServer>
    {
        public PingServer Construct(IDependencyInjector serviceLocator)
        {
            // The URL comes from the ConfigDataPingServer asset listed in the Configuration asset.
            var settings = serviceLocator.Get<Configuration>().GetConfigurationData<ConfigDataPingServer>();

            var coroutineService = serviceLocator.Get<CoroutineService>();

            // A PingTimeOut of 0 lets each ping run without a time limit.
            return new PingServer(coroutineService, settings.PingURL, settings.PingTimeOut);
        }
    }
}
