/*
 * Global event carrying the user ID, error and authentication data of a login; LoginServiceBase
 * raises it after each successful login, using the user's ID.
 */
using Telrotra.Utils.ErrorHandling;
using Telrotra.Utils.Events;

namespace Telrotra.Utils.Users
{
	public class LoginEvent : IEvent
	{
		private string userID;
		private Error error;
		private IAuthenticationData authenticationData;


		public string UserID { get { return userID; } }
		public Error Error { get { return error; } }
		public IAuthenticationData AuthenticationData { get { return authenticationData; } }


		public LoginEvent(string userID, Error error, IAuthenticationData authenticationData)
		{
			this.userID = userID;
			this.error = error;
			this.authenticationData = authenticationData;
		}
	}
}
