/*
 * Error object with fixed message strings for a missing internet connection. Both properties
 * return constants and hold no state.
 */
namespace Telrotra.Utils.ErrorHandling
{
    public class NoInternetConnectionError : ErrorObject
    {
        public string ErrorMessage
        {
            get
            {
                return "NoInternetConnectionError";
            }
        }

        public string BriefMessage
        {
            get
            {
                return "NoConnection";
            }
        }
    }
}
