/*
 * Rule that holds when the login service last recorded by LoginError has exactly the type whose
 * full name is stored in loginType. It is false if no LoginError has been constructed.
 */
using Telrotra.Utils.ErrorHandling;
using Telrotra.Utils.Filter;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Telrotra.Utils.Users
{
    public class LoginErrorRule : Rule
    {
        [SerializeField, TypeFilter(typeof(ILoginService))] private string loginType;

        public override string DisplayName
        {
            get
            {
                return "Login service " + loginType;
            }
        }

        public override bool Valid
        {
            get
            {
                return LoginError.LastSetLoginService != null && LoginError.LastSetLoginService.GetType().FullName == loginType;
            }
        }
    }
}
