/*
 * Builds a DummyUserService with its own saved data packet and the DummyLoginService from the
 * injector.
 */
using Telrotra.Utils.Data;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Server;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Users
{
	public class DummyUserServiceFactory : IServiceFactory<DummyUserService>
	{
		public DummyUserService Construct(IDependencyInjector serviceLocator)
		{
			Events.GlobalEvents events = serviceLocator.Get<Events.GlobalEvents>();
			LocalDataManager localDataManager = serviceLocator.Get<LocalDataManager>();
			DataPacket userData = localDataManager.GetDataPacket("dummyUserData");
			// The user service tracks login state through whichever DummyLoginService instance the
			// injector returns here.
			DummyLoginService loginService = serviceLocator.Get<DummyLoginService>();

			return new DummyUserService(loginService, events, userData, localDataManager);
		}
	}
}
