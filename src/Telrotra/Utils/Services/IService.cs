namespace Telrotra.Utils.Services
{
    /// <summary>
    /// Marks a type as a service. The service locator binds every IService type it finds, so it
    /// can be reached through Get or constructor injection without being registered first.
    /// </summary>
    public interface IService
    {
    }
}
