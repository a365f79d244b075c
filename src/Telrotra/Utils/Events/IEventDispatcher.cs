using System;

namespace Telrotra.Utils.Events
{
    /// <summary>
    /// Sends events to the listeners subscribed to their exact runtime type, and to every
    /// listener subscribed to any event.
    /// </summary>
    public interface IEventDispatcher
    {
        /// <summary>
        /// Routed on evt.GetType(), not on T, so an event passed as IEvent still reaches the
        /// listeners of its concrete type.
        /// </summary>
        void Invoke<T>(T evt);

        /// <summary>
        /// Routed on eventType; evt must be an instance of it.
        /// </summary>
        void Invoke(Type eventType, object evt);

        void Subscribe<T>(Action<T> handler);
        void Unsubscribe<T>(Action<T> handler);

        /// <summary>
        /// The handler is told only that an event of that type was raised.
        /// </summary>
        void SubscribeToType(Type eventType, Action handler);
        void UnsubscribeToType(Type eventType, Action handler);

        void SubscribeToAnyEvent(Action<object> handler);
        void UnsubscribeToAnyEvent(Action<object> handler);
    }
}
