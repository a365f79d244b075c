namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// The UI sounds a control can post through AudioService.PostEvent.
    /// </summary>
    public static class UIAudioType
    {
        public const string BUTTON_GENERIC = "BUTTON_GENERIC";
    }
}
