/*
 * Builds the NUFScopedService for the service framework, passing the injector on so the service
 * can resolve its states and services.
 */
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using Telrotra.Utils.Services.Internal;

namespace Telrotra.Utils.NUF
{

	public class NUFScopedServiceFactory : IServiceFactory<NUFScopedService>
	{
		public NUFScopedService Construct(IDependencyInjector serviceLocator)
		{
			return new NUFScopedService(serviceLocator);
		}
	}
}
