/*
 * Declares a login service with automatic login, explicit login and logout; its events use the
 * same delegate types as the per-call callbacks, and its flags show operations in progress and the
 * current authentication data.
 */
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Users
{
    public interface ILoginService : IService {

        event LoginCallback LoggedInEvent;
        event LogoutCallback LoggedOutEvent;

        bool IsLoggedIn { get; }
        bool IsLoggingIn { get; }
        bool IsLoggingOut { get; }
        bool IsAttemptingAutoLogin { get; }
        IAuthenticationData AuthData { get; }

        void AutoLogin(LoginCallback callback);
        void Login(LoginCallback callback);
        void Logout(LogoutCallback callback);
    }
}
