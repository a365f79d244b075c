using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.Events
{
    /// <summary>
    /// Keeps listeners per event type. An event reaches the listeners of its exact type only (a
    /// listener of a base class or interface is not called), then the listeners of any event.
    /// Listeners may be added and removed while an event is dispatched: the dispatch calls the
    /// listeners present when it began, skipping those removed since.
    /// </summary>
    public class EventDispatcher : IEventDispatcher
    {
        /// <summary>
        /// One subscription. Removed is set when it is unsubscribed, so a dispatch under way skips
        /// it.
        /// </summary>
        private sealed class Listener
        {
            public readonly Delegate Handler;
            public readonly Action<object> Call;
            public bool Removed;

            public Listener(Delegate handler, Action<object> call)
            {
                Handler = handler;
                Call = call;
            }
        }

        private static readonly Listener[] NoListeners = new Listener[0];

        // The arrays are replaced, never changed, so a dispatch can walk the ones it read.
        private readonly Dictionary<Type, Listener[]> listenersByType = new Dictionary<Type, Listener[]>();
        private Listener[] anyEventListeners = NoListeners;

        /// <summary>
        /// Tells dispatchers apart in log output.
        /// </summary>
        public string Name { get; private set; }

        public EventDispatcher(string name)
        {
            Name = name;
        }

        public void Invoke<T>(T evt)
        {
            Dispatch(evt.GetType(), evt);
        }

        public void Invoke(Type eventType, object evt)
        {
            Dispatch(eventType, evt);
        }

        public void Subscribe<T>(Action<T> handler)
        {
            AddListener(typeof(T), new Listener(handler, evt => handler((T)evt)));
        }

        public void Unsubscribe<T>(Action<T> handler)
        {
            RemoveListener(typeof(T), handler);
        }

        public void SubscribeToType(Type eventType, Action handler)
        {
            AddListener(eventType, new Listener(handler, evt => handler()));
        }

        public void UnsubscribeToType(Type eventType, Action handler)
        {
            RemoveListener(eventType, handler);
        }

        public void SubscribeToAnyEvent(Action<object> handler)
        {
            anyEventListeners = With(anyEventListeners, new Listener(handler, handler));
        }

        public void UnsubscribeToAnyEvent(Action<object> handler)
        {
            anyEventListeners = Without(anyEventListeners, handler);
        }

        /// <summary>
        /// Calls the listeners of eventType, then those of any event. A listener that throws is
        /// logged and the others are still called.
        /// </summary>
        protected virtual void Dispatch(Type eventType, object evt)
        {
            Listener[] typeListeners;
            if (!listenersByType.TryGetValue(eventType, out typeListeners))
            {
                typeListeners = NoListeners;
            }
            Listener[] anyListeners = anyEventListeners;

            Call(typeListeners, eventType, evt);
            Call(anyListeners, eventType, evt);
        }

        private void Call(Listener[] listeners, Type eventType, object evt)
        {
            for (int i = 0; i < listeners.Length; i++)
            {
                if (listeners[i].Removed) continue;

                try
                {
                    listeners[i].Call(evt);
                }
                catch (Exception e)
                {
                    Debug.LogError("[" + Name + "] A listener of " + eventType.FullName + " threw an exception.");
                    Debug.LogException(e);
                }
            }
        }

        private void AddListener(Type eventType, Listener listener)
        {
            Listener[] listeners;
            listenersByType.TryGetValue(eventType, out listeners);
            listenersByType[eventType] = With(listeners ?? NoListeners, listener);
        }

        private void RemoveListener(Type eventType, Delegate handler)
        {
            Listener[] listeners;
            if (handler == null || !listenersByType.TryGetValue(eventType, out listeners)) return;

            listeners = Without(listeners, handler);
            if (listeners.Length == 0)
            {
                listenersByType.Remove(eventType);
            }
            else
            {
                listenersByType[eventType] = listeners;
            }
        }

        private static Listener[] With(Listener[] listeners, Listener listener)
        {
            var result = new Listener[listeners.Length + 1];
            Array.Copy(listeners, result, listeners.Length);
            result[listeners.Length] = listener;
            return result;
        }

        /// <summary>
        /// Removes the last subscription of the handler, as a C# event does when a handler was
        /// added twice.
        /// </summary>
        private static Listener[] Without(Listener[] listeners, Delegate handler)
        {
            for (int i = listeners.Length - 1; i >= 0; i--)
            {
                if (!listeners[i].Handler.Equals(handler)) continue;

                listeners[i].Removed = true;
                var result = new Listener[listeners.Length - 1];
                Array.Copy(listeners, 0, result, 0, i);
                Array.Copy(listeners, i + 1, result, i, listeners.Length - i - 1);
                return result;
            }
            return listeners;
        }
    }
}
