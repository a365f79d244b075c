namespace Telrotra.Utils.Flow
{
    /// <summary>
    /// An asset of popup entries. PopupServiceFactory loads every asset of each implementing type
    /// from Resources, by the type's name, and merges their entries.
    /// </summary>
    public interface IPopupConfigurationLibrary
    {
        IPopupConfiguration[] Configuration { get; }
    }
}
