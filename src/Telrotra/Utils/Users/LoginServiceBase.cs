using System.Collections.Generic;
using UnityEngine;
using Telrotra.Utils.Data;
using Telrotra.Utils.Events;
using Telrotra.Utils.ErrorHandling;
using Telrotra.Utils.Server;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Users
{
	/// <summary>
	/// Shared login state machine. It queues callers while a login or logout is running, checks
	/// connectivity before logging in, and polls the token expiry once a second.
	/// </summary>
	public abstract class LoginServiceBase : ILoginService
	{
		protected IAuthenticationData authData;
		protected bool isLoggedIn;
		protected bool isLoggingIn;
		private bool isLoggingOut;
		private bool isAttemptingAutoLogin;
		protected ICoroutineService coroutineService;
		protected DataPacket userData;
		protected GlobalEvents globalEvents;
		protected LocalDataManager localDataManager;
		private ConnectionChecker connectionChecker;
		protected float timeOutTime;


		// Public properties
		//-------------------------------------------------
		public event LoginCallback LoggedInEvent;
		public event LogoutCallback LoggedOutEvent;

		public IAuthenticationData AuthData { get { return authData; } }
		public virtual bool IsLoggedIn { get { return isLoggedIn; } }
		public bool IsLoggingIn { get { return isLoggingIn; } }
		public bool IsLoggingOut { get { return isLoggingOut; } }
		public bool IsAttemptingAutoLogin { get { return isAttemptingAutoLogin; } }


		// Private members
		//-------------------------------------------------
		private List<LoginCallback> loginCallbacks = new List<LoginCallback>();
		private List<LogoutCallback> logoutCallbacks = new List<LogoutCallback>();


		// Common startup
		//-------------------------------------------------
		protected LoginServiceBase(GlobalEvents globalEvents, DataPacket userData, LocalDataManager localDataManager, ICoroutineService coroutineService, bool attemptAutoLoginEvenWithoutCachedUser, float timeOutTime, ConnectionChecker connectionChecker, IAuthenticationData authenticationData = null)
		{
			this.globalEvents = globalEvents;
			this.userData = userData;
			this.localDataManager = localDataManager;
			this.coroutineService = coroutineService;
			this.connectionChecker = connectionChecker;
			this.timeOutTime = timeOutTime;

			authData = authenticationData;
			// Passing authentication data in starts the service logged in without contacting any
			// server.
			isLoggedIn = (authData != null);

			// Starts the expiry poll at construction. It loops forever, with this instance as its
			// context.
			coroutineService.StartCoroutine(CheckTokenExpiration(), this);
		}


		// Login/logout
		//-------------------------------------------------
		/// <summary>
		/// Attempts to automatically login if cached user data exists.; 
		/// This is used when the app starts and also when
		/// the current user wants to make a request.
		/// If the user is not logged in, AND no cached user
		/// data exists, the callback is invoked with an 
		/// error.
		/// </summary>
		/// <param name="callback">Callback</param>
		public void AutoLogin(LoginCallback callback)
		{
			if (isLoggedIn)
			{
				callback(true, true, null, authData);
				return;
			}

			// A login is already running, so this caller waits and receives that login's result
			// from OnLoginCompleted.
			if (isLoggingIn)
			{
				loginCallbacks.Add(callback);
				return;
			}

			// isAttemptingAutoLogin is set before the connection check, so it reads true until the
			// login completes.
			if (!isLoggingIn)
			{
				isLoggingIn = true;
				isAttemptingAutoLogin = true;
				loginCallbacks.Add(callback);
				CheckConnectionThenAttemptAutoLogin(OnLoginCompleted);
				return;
			}
		}

		/// <summary>
		/// User-invoked login; shows interactive 
		/// information such as a login popup
		/// if necessary.
		/// 
		/// If the user is not logged in, AND no cached user
		/// data exists, the callback is invoked with an 
		/// error.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void Login(LoginCallback callback)
		{
			if(isLoggedIn == true)
			{
				callback(true, true, null, authData);
				return;
			}

			// Queued before the in-progress check. If an auto-login is already running, this
			// caller gets its result and no interactive login starts.
			loginCallbacks.Add(callback);

			if (isLoggingIn == true)
			{
				return;
			}

			if (!isLoggingIn)
			{
				isLoggingIn = true;
				CheckConnectionThenAttemptLogin(OnLoginCompleted);
				return;
			}
		}

		public void Logout(LogoutCallback callback)
		{
			// Logging out while already logged out reports success at once. Repeated calls during
			// a logout share one PerformLogout.
			if(IsLoggedIn == true)
			{
				logoutCallbacks.Add(callback);
                
				if(isLoggingOut == false)
				{
					isLoggingOut = true;
					PerformLogout(OnLogoutCompleted);
				}
			}
			else
			{
				callback(true, null);
			}
		}

		/// <summary>
		/// Continuously check whether the current user's OAuth token is still valid, and log the user out if not.
		/// </summary>
		/// <returns></returns>
		private System.Collections.IEnumerator CheckTokenExpiration()
		{
			while (true)
			{
				if (isLoggedIn)
				{
					if (authData != null)
					{
						// A default expiry means none is known, and the token is never treated as
						// expired.
						if (authData.AccessTokenExpirationTime != default(System.DateTime))
						{
							if (System.DateTime.UtcNow > authData.AccessTokenExpirationTime)
							{
								// Cleared before AutoLogin, because AutoLogin would otherwise
								// answer at once with the stale data.
								isLoggedIn = false;

								// The result is ignored. Listeners learn of success through
								// LoggedInEvent and LoginEvent. This runs once per expiry, because
								// isLoggedIn stays false until a login succeeds.
								AutoLogin((bool success, bool wasSilentLogin, RequestError error, IAuthenticationData authenticationData) =>
								{
								});
							}
						}
					}
				}

				// Polled once a second, so an expiry can be noticed up to about a second late.
				yield return new WaitForSeconds(1f);
			}
		}

		/// <summary>
		/// Subclasses must pass data with a non-null User whenever success is true. It is saved,
		/// and its user ID is sent in LoginEvent.
		/// </summary>
		protected void OnLoginCompleted(bool success, bool wasSilentLogin, RequestError error, IAuthenticationData authenticationData)
		{
			// State is reset before callbacks run, so a callback can start a new login or logout.
			isAttemptingAutoLogin = false;
			isLoggingIn = false;
			isLoggedIn = success;

			// On failure the previous authData is left unchanged.
			if(success == true)
			{
				SetAuthenticationData(authenticationData);
			}

			// Copied and then cleared, so a callback that queues a new login is neither run in
			// this loop nor lost.
			List<LoginCallback> tempLoginCallbacks = new List<LoginCallback>(loginCallbacks);
			loginCallbacks.Clear();

			foreach(LoginCallback loginCallback in tempLoginCallbacks)
			{
				loginCallback(success, wasSilentLogin, error, authenticationData);
			}

			// LoggedInEvent and the global LoginEvent fire only on success, after all queued
			// callbacks.
			if(success == true)
			{
				if(LoggedInEvent != null)
				{
					LoggedInEvent(success, wasSilentLogin, error, authenticationData);
				}

				globalEvents.Invoke(new LoginEvent(authenticationData.User.ID, error, authenticationData));
			}
		}

		protected void SetAuthenticationData(IAuthenticationData authenticationData)
		{
			// The "cachedUser" key must match the one removed in OnLogoutCompleted.
			this.authData = authenticationData;

			// may have updated user data; cache it
			this.userData.Set("cachedUser", authenticationData.User.Save(new DataContainer()));
			localDataManager.Save(userData);
		}

		/// <summary>
		/// Helper function that can be called by a subclass that
		/// wants to dispatch a LoggedInEvent but may not have
		/// a reference to the event because it's private.
		/// </summary>
		protected void DispatchLoggedInEvent(bool success, bool wasSilentLogin, RequestError error, IAuthenticationData authData)
		{
			// Does nothing when LoggedInEvent has no subscriber.
			if (LoggedInEvent != null)
			{
				LoggedInEvent(success, wasSilentLogin, error, authData);
			}
		}

		private void OnLogoutCompleted(bool success, RequestError error)
		{
			isLoggingOut = false;
			// A failed logout keeps the user logged in with the same data.
			authData = (success == true ? null : authData);

			isLoggedIn = !success;

			if (success == true)
			{
				this.userData.RemoveKey("cachedUser");
				localDataManager.Save(userData);
			}

			// copy the list of callbacks so that any logout callbacks that want to take further action can add to the list
			// without messing with this method's foreach loop
			List<LogoutCallback> tempLogoutCallbacks = new List<LogoutCallback>(logoutCallbacks);
			logoutCallbacks.Clear();

			foreach (LogoutCallback logoutCallback in tempLogoutCallbacks)
			{
				logoutCallback(success, error);
			}

			// LoggedOutEvent fires on failure as well as on success, unlike LoggedInEvent.
			if(LoggedOutEvent != null)
			{
				LoggedOutEvent(success, error);
			}
		}

		// Connection checking helpers
		//-------------------------------------------------
		private void CheckConnectionThenAttemptAutoLogin(LoginCallback callback)
		{
			ConnectionChecker.CheckCallback connectionCheckCallback = delegate (bool success, Error error)
			{
				if (success == true)
				{
					// isLoggingIn stays true until the subclass calls back.
					AttemptAutoLogin(callback);
				}
				else
				{
					// report a request error so that the actual login process does not have to
					isLoggingIn = false;
					// wasSilentLogin is true here and false in the interactive path below.
					callback(false, true, new RequestError(error, "", null, null), null);
				}
			};
			connectionChecker.CheckConnection(connectionCheckCallback);
		}

		private void CheckConnectionThenAttemptLogin(LoginCallback callback)
		{
			ConnectionChecker.CheckCallback connectionCheckCallback = delegate (bool success, Error error)
			{
				if (success == true)
				{
					PerformLogin(callback);
				}
				else
				{
					// report a request error so that the actual login process does not have to
					isLoggingIn = false;
					callback(false, false, new RequestError(error, "", null, null), null);
				}
			};
			connectionChecker.CheckConnection(connectionCheckCallback);
		}


		// Abstract methods
		//-------------------------------------------------
		protected abstract void AttemptAutoLogin(LoginCallback callback);
		/// <summary>
		/// Each must call its callback exactly once. Otherwise isLoggingIn or isLoggingOut stays
		/// true and queued callers never hear back.
		/// </summary>
		protected abstract void PerformLogin(LoginCallback callback);
		protected abstract void PerformLogout(LogoutCallback callback);
	}
}
