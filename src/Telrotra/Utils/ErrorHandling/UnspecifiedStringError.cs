/*
 * Error object wrapping a message supplied by the caller, with the brief message defaulting to
 * "Unspecified". Both values are fixed after construction.
 */
namespace Telrotra.Utils.ErrorHandling
{
    public class UnspecifiedStringError : ErrorObject
    {
        public string ErrorMessage { get; private set; }
        public string BriefMessage { get; private set; }

        public UnspecifiedStringError(string errorMessage, string briefMessage = "Unspecified")
        {
            ErrorMessage = errorMessage;
            BriefMessage = briefMessage;
        }
    }
}
