/*
 * Stores a user, an access token and the token's expiry time, readable through IAuthenticationData
 * and replaceable in place after construction.
 */
using System;

namespace Telrotra.Utils.Users
{
	public class AuthenticationData : IAuthenticationData
	{
		private IUser user;
		private string accessToken;
		private DateTime accessTokenExpirationTime;


		public IUser User { get { return user; } }
		public string AccessToken { get { return accessToken; } }
		public DateTime AccessTokenExpirationTime { get { return accessTokenExpirationTime; } }


		public AuthenticationData(IUser user, string accessToken, DateTime accessTokenExpirationTime)
		{
			this.user = user;
			this.accessToken = accessToken;
			this.accessTokenExpirationTime = accessTokenExpirationTime;
		}

		/// <summary>
		/// Overwrites all three values at once, so code holding this same instance sees the new
		/// user and token without being handed a new object.
		/// </summary>
		public void SetAuthenticationData(IUser user, string accessToken, DateTime accessTokenExpirationTime)
		{
			this.user = user;
			this.accessToken = accessToken;
			this.accessTokenExpirationTime = accessTokenExpirationTime;
		}
	}
}
