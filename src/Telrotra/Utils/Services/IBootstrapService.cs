namespace Telrotra.Utils.Services
{
    /// <summary>
    /// A service that GlobalServiceLocator starts as soon as it is created in play mode, in
    /// descending <see cref="BootstrapAttribute.Priority"/>.
    /// </summary>
    public interface IBootstrapService : IService
    {
    }
}
