/*
 * Not-logged-in request error that records the login service it was built with in a static field,
 * which login checkers and rules read later.
 */
using Telrotra.Utils.Users;
using UnityEngine.Networking;

namespace Telrotra.Utils.ErrorHandling
{
    public class LoginError : RequestError
    {
        private static ILoginService _lastSetLoginService;
        public static ILoginService LastSetLoginService { get { return _lastSetLoginService; } }

        public LoginError(ILoginService loginService) : base(Errors.NOT_LOGGED_IN)
        {
            _lastSetLoginService = loginService;
        }
    }
}
