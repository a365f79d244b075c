namespace Telrotra.Utils.Store
{
    /// <summary>
    /// A cost of a tier, paid by the ICostPayer of its type when a transaction is performed.
    /// </summary>
    public interface ICost
    {
    }
}
