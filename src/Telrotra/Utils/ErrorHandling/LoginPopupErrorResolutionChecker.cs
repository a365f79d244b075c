/*
 * Treats an error as resolved only when a LoginError has been built and the login service it last
 * recorded reports being logged in.
 */
using Telrotra.Utils.Injection;
using Telrotra.Utils.Users;

namespace Telrotra.Utils.ErrorHandling
{
    public class LoginPopupErrorResolutionChecker : IPopupErrorResolutionChecker
    {
        public bool EvaluateErrorResolved(Error error, IDependencyInjector serviceLocator)
        {
            var LoginService = LoginError.LastSetLoginService;
            return LoginService != null && LoginService.IsLoggedIn;
        }
    }
}
