/*
 * Builds the unload service with the CoroutineService from the global locator instead of the
 * injector passed to Construct.
 */
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Optimisation
{
	public class UnloadUnusedAssetsServiceFactory : IServiceFactory<UnloadUnusedAssetsService>
	{
		public UnloadUnusedAssetsService Construct(IDependencyInjector serviceLocator)
		{
			return new UnloadUnusedAssetsService(GlobalServiceLocator.Instance.Get<CoroutineService>(null, true, true));
		}
	}
}
