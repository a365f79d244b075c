/*
 * Builds the option service from the injector's LocalDataManager, handing it the "Options" data
 * packet that all saved options are read from.
 */
using Telrotra.Utils.Data;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Options
{
	public class OptionServiceFactory : IServiceFactory<OptionService>
	{
		public OptionService Construct(IDependencyInjector serviceLocator)
		{
			var localDataManager = serviceLocator.Get<LocalDataManager>(null, true, true);
			return new OptionService(localDataManager.GetDataPacket("Options", true), localDataManager);
		}
	}
}
