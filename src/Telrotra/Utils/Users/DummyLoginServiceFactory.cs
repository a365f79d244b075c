/*
 * Builds a DummyLoginService from services in the injector, with its own saved data packet, a
 * ten-second connection timeout and no initial authentication data.
 */
using Telrotra.Utils.Data;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using Telrotra.Utils.Server;
using Telrotra.Utils.Events;

namespace Telrotra.Utils.Users
{
	public class DummyLoginServiceFactory : IServiceFactory<DummyLoginService>
	{
		public DummyLoginService Construct(IDependencyInjector serviceLocator)
		{
			GlobalEvents events = serviceLocator.Get<GlobalEvents>();
			LocalDataManager localDataManager = serviceLocator.Get<LocalDataManager>();
			DataPacket userData = localDataManager.GetDataPacket("dummyLogin");
			IPingServer pingServer = serviceLocator.Get<IPingServer>();
			CoroutineService coroutineService = serviceLocator.Get<CoroutineService>();

			bool attemptAutoLoginEvenWithoutCachedUser = false;
			float timeOutTime = 10f;
			ConnectionChecker connectionChecker = new ConnectionChecker(coroutineService, pingServer, null, timeOutTime);

			// Null authentication data makes the base constructor start logged out, so a Login
			// call is needed before AuthData is set.
			return new DummyLoginService(events, userData, localDataManager, coroutineService, attemptAutoLoginEvenWithoutCachedUser, timeOutTime, connectionChecker, null);
		}
	}
}
