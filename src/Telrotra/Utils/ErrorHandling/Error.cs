/*
 * Holds an error type string and a message, where a null or empty message falls back to the type
 * string.
 */
namespace Telrotra.Utils.ErrorHandling
{
    public class Error
    {
        public readonly string ErrorType;
        public readonly string Message;

        public Error(string errorType, string message = "")
        {
            ErrorType = errorType;
            Message = string.IsNullOrEmpty(message) ? errorType : message;
        }

        public override string ToString()
        {
            // Because the constructor fills Message from the type, the message part is left out
            // only when the error type itself is null or empty.
            return $"ErrorType: {ErrorType}" + (!string.IsNullOrEmpty(Message) ? $", message: {Message}" : "");
        }
    }
}
