namespace Telrotra.Utils.Objectives
{
    using Telrotra.Utils.Services;

    /// <summary>
    /// The scope objectives are tracked in, handed to the objective collections by their
    /// schedulers.
    /// </summary>
    public class ObjectiveScopeService : IService
    {
    }
}
