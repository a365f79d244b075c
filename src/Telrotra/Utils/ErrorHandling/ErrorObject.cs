namespace Telrotra.Utils.ErrorHandling
{
    /// <summary>
    /// One error kept in an ErrorData or a TransactionResult.
    /// </summary>
    public interface ErrorObject
    {
        string ErrorMessage { get; }
    }
}
