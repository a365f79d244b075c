namespace Telrotra.Utils.Store
{
    /// <summary>
    /// Extra information carried by a TransactionResult; it never makes a transaction fail.
    /// </summary>
    public interface IMetaData
    {
    }
}
