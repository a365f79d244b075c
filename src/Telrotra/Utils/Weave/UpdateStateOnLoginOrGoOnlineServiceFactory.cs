/*
 * Returns a new service instance on every Construct call, without reading anything from the
 * injector.
 */
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Weave
{
	public class UpdateStateOnLoginOrGoOnlineServiceFactory : IServiceFactory<UpdateStateOnLoginOrGoOnlineService>
	{
		public UpdateStateOnLoginOrGoOnlineService Construct(IDependencyInjector serviceLocator)
		{
			return new UpdateStateOnLoginOrGoOnlineService();
		}
	}
}
