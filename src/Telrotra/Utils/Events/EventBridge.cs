/*
 * Forwards each event raised on one dispatcher to another: the constructor subscribes to every
 * event of the source, and Dispose detaches that subscription.
 */
namespace Telrotra.Utils.Events {
    using System;
    
    public class EventBridge : IDisposable {

        public readonly IEventDispatcher SourceDispatcher;
        public readonly IEventDispatcher DestinationDispatcher;

        public EventBridge(IEventDispatcher from, IEventDispatcher to) {
            SourceDispatcher = from;
            DestinationDispatcher = to;
            SourceDispatcher.SubscribeToAnyEvent(ReceiveEvent);
        }

        public void Dispose() {
            SourceDispatcher.UnsubscribeToAnyEvent(ReceiveEvent);
        }

        void ReceiveEvent(object evt) {
            // The event's runtime type, not the static object type, is the type passed to the
            // destination.
            DestinationDispatcher.Invoke(evt.GetType(), evt);
        }
    }
}
