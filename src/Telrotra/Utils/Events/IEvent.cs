namespace Telrotra.Utils.Events
{
    /// <summary>
    /// Marker for event classes. An event's runtime type is what listeners subscribe to.
    /// </summary>
    public interface IEvent
    {
    }
}
