namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// What StopCommand implements; nothing is called through it.
    /// </summary>
    public interface IStopCommand
    {
    }
}
