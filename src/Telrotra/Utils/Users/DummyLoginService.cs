/*
 * Fakes a login backend: auto-login always reports a silent failure, interactive login always
 * succeeds with a fixed local user, and logout always succeeds.
 */
using UnityEngine;
using Telrotra.Utils.Events;
using Telrotra.Utils.Data;
using Telrotra.Utils.ErrorHandling;
using Telrotra.Utils.Server;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Users
{
	public class  DummyLoginService: LoginServiceBase
	{
		private AuthenticationData authenticationData;


		public DummyLoginService(GlobalEvents globalEvents, DataPacket userData, LocalDataManager localDataManager, ICoroutineService coroutineService, bool attemptAutoLoginEvenWithoutCachedUser, float timeOutTime, ConnectionChecker connectionChecker, IAuthenticationData authenticationData) : 
								base(globalEvents, userData, localDataManager, coroutineService, attemptAutoLoginEvenWithoutCachedUser, timeOutTime, connectionChecker, authenticationData)
		{
			User user = new User("You", "", "", "u", "", "", -1, UserBoolValue.TRUE, UserBoolValue.FALSE, UserBoolValue.FALSE);
			// Expiry is one day after construction. Once that time has passed, the base class's
			// once-a-second check marks the user logged out and retries auto-login, which this
			// class always fails.
			this.authenticationData = new AuthenticationData(user, "", System.DateTime.UtcNow.AddDays(1));
		}


		protected override void AttemptAutoLogin(LoginCallback callback)
		{
			callback(false, true, null, null);
		}

		protected override void PerformLogin(LoginCallback callback)
		{
			// Hands back the same AuthenticationData instance on every login.
			callback(true, false, null, authenticationData);
		}

		protected override void PerformLogout(LogoutCallback callback)
		{
			callback(true, null);
		}
	}
}
