namespace Telrotra.Utils.Services.Internal
{
    /// <summary>
    /// Non-generic base of <see cref="IServiceFactory{ServiceType}"/>, so factories can be found
    /// and held without knowing what they build. Construct is looked up by reflection on the
    /// concrete factory, so it is not declared here.
    /// </summary>
    public interface IServiceFactory
    {
    }
}
