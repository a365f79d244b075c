namespace Telrotra.Utils.Store
{
    /// <summary>
    /// A requirement of a tier, checked by the IRequirementChecker of its type before a transaction is performed.
    /// </summary>
    public interface IRequirement
    {
    }
}
