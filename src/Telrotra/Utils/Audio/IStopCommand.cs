namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// How a sound stops: its envelope's release is the fade-out.
    /// </summary>
    public interface IStopCommand
    {
        DAHDSR VolumeEnvelope { get; set; }
    }
}
