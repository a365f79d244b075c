/*
 * Error with fixed full and brief messages and no data of its own.
 */
using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Store.Errors
{
    public class IAPUnavailableError : ErrorObject
    {
        public string ErrorMessage => "IAPUnavailableError";
        public string BriefMessage => "IAPUnavailable";
    }
}
