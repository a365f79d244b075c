using System;
using System.Collections.Generic;
using Telrotra.Utils.Logging;

namespace Telrotra.Utils.Events
{
    /// <summary>
    /// The private channel of a layer. Events raised on it reach only its own listeners and are
    /// recorded; ForwardFilteredEvents later passes the recorded events that a TypeMap matches on
    /// to the destination dispatcher.
    /// </summary>
    public class EventRemapper : EventDispatcher
    {
        private readonly List<KeyValuePair<Type, object>> raisedEvents = new List<KeyValuePair<Type, object>>();

        public IEventDispatcher DestinationDispatcher { get; private set; }

        public EventRemapper(string name, IEventDispatcher destination) : base(name)
        {
            DestinationDispatcher = destination;
        }

        protected override void Dispatch(Type eventType, object evt)
        {
            raisedEvents.Add(new KeyValuePair<Type, object>(eventType, evt));
            base.Dispatch(eventType, evt);
        }

        /// <summary>
        /// Sends the recorded events that the filter matches to the destination, in the order
        /// they were raised, and forgets them so a later call does not send them again. An event
        /// mapped to another type is sent as a new instance of that type, made with its
        /// parameterless constructor. Unmatched events stay recorded.
        /// </summary>
        public void ForwardFilteredEvents(TypeMap filter)
        {
            var matched = new List<KeyValuePair<Type, object>>();
            var destinations = new List<List<Type>>();
            for (int i = 0; i < raisedEvents.Count; i++)
            {
                List<Type> types = filter.DestinationsOf(raisedEvents[i].Key);
                if (types.Count == 0) continue;

                matched.Add(raisedEvents[i]);
                destinations.Add(types);
                raisedEvents.RemoveAt(i--);
            }

            for (int i = 0; i < matched.Count; i++)
            {
                foreach (Type destinationType in destinations[i])
                {
                    object evt = matched[i].Value;
                    if (destinationType != matched[i].Key)
                    {
                        try
                        {
                            evt = Activator.CreateInstance(destinationType);
                        }
                        catch (Exception e)
                        {
                            LogUtil.Error("[" + Name + "]", this, "Could not create " + destinationType.FullName + " for " + matched[i].Key.FullName + ": " + e.Message);
                            continue;
                        }
                    }
                    DestinationDispatcher.Invoke(destinationType, evt);
                }
            }
        }
    }
}
