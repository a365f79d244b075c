namespace Telrotra.Utils.Config
{
    /// <summary>
    /// Marks a ScriptableObject settings asset that the Configuration asset lists, so it can be
    /// fetched with Configuration.GetConfigurationData.
    /// </summary>
    public interface IConfigData
    {
    }
}
