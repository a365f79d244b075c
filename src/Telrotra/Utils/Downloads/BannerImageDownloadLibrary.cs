namespace Telrotra.Utils.Downloads
{
    /// <summary>
    /// Scriptable object for storing images and mapping it to locations.
    /// </summary>
    public class BannerImageDownloadLibrary : ImageDownloadLibrary
    {
    }
}
