/*
 * Provides user lookups on top of DummyLoginService. Whenever that service reports a successful
 * login, the logged-in user is cached, and the current-user query returns that user only while
 * logged in. Friend, invite and arbitrary-user requests throw NotImplementedException.
 */
using UnityEngine;
using Telrotra.Utils.Events;
using Telrotra.Utils.Data;
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Users
{
	public class DummyUserService : UserServiceBase
	{
		private DummyLoginService loginService;


		public DummyUserService(DummyLoginService loginService, GlobalEvents globalEvents, DataPacket userData, LocalDataManager localDataManager) : 
								base(globalEvents, userData, localDataManager)
		{
			this.loginService = loginService;

			// Catches a login that completed before this object existed, since the event
			// subscription below only sees later logins.
			if(loginService.IsLoggedIn == true)
			{
				OnLoggedInEvent(true, true, null, loginService.AuthData);
			}

			loginService.LoggedInEvent += OnLoggedInEvent;
		}

		public override ILoginService LoginService
		{
			get { return loginService; }
		}


		public override void InviteFriends(InviteFriendsHandler callback)
		{
			throw new System.NotImplementedException();
		}

		protected override void PerformGetUser(string userId, GetUserHandler callback)
		{
			throw new System.NotImplementedException();
		}

		protected override void PerformGetCurrentUser(GetUserHandler callback)
		{
			// Checks login state first, so a logged-out caller gets a failure and a null user.
			if(loginService.IsLoggedIn == false)
			{
				callback(false, null);
				return;
			}

			callback(true, currentUser);
		}

		protected override void PerformGetPlayingFriends (GetUserListHandler callback)
		{
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// Failed logins leave the cached user untouched.
		/// </summary>
		private void OnLoggedInEvent(bool success, bool wasSilentLogin, Error error, IAuthenticationData authenticationData)
		{
			if(success == true)
			{
				CacheUser(authenticationData.User, true);
			}
		}
	}
}
