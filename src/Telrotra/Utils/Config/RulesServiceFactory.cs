/*
 * Builds a RulesService from services resolved by the injector: the rules URL from the JSON
 * configuration data, the coroutine service, the local data manager and the ping server.
 */
using Telrotra.Utils.Data;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Server;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Config
{
	public class RulesServiceFactory : IServiceFactory<RulesService>
	{
		public RulesService Construct(IDependencyInjector serviceLocator)
		{
			var url = serviceLocator.Get<Configuration>().GetConfigurationData<ConfigDataJSON>().RulesURL;

			var coroutineService = serviceLocator.Get<CoroutineService>();

			var localDataManager = serviceLocator.Get<LocalDataManager>();

			// The service later fills and saves this same packet object.
			var rulesData = localDataManager.GetDataPacket("rulesData", true);

			var pingServer = serviceLocator.Get<IPingServer>();

			return new RulesService(url, coroutineService, rulesData, localDataManager, pingServer);
		}
	}
}
