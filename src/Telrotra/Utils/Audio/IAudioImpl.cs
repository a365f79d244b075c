namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// What AudioImpl implements; AudioService works with AudioImpl itself, so nothing is called
    /// through it.
    /// </summary>
    public interface IAudioImpl
    {
    }
}
