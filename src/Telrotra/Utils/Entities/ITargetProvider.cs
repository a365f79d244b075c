namespace Telrotra.Utils.Entities
{
    /// <summary>
    /// Provides the current target, or null when there is none.
    /// </summary>
    public interface ITargetProvider
    {
        IPositioned Target { get; }
    }
}
