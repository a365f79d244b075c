/*
 * Declares login data made of a user, an access token and its expiry; login callbacks report
 * success, whether the login was silent, any RequestError and this data, and a logout callback may
 * pass success alone.
 */
using System;
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Users
{
    public delegate void LoginCallback(bool success, bool wasSilentLogin, RequestError error, IAuthenticationData authenticationData);
    public delegate void LogoutCallback(bool success, RequestError error = null);

    public interface IAuthenticationData {

        IUser User { get; }
        string AccessToken { get; }
        DateTime AccessTokenExpirationTime { get; }
    }
}
