/*
 * A flow rule that turns valid once an event of a chosen FlowEvent type is raised.
 * InjectDependencies must run before OnActivate, because it picks the channel that activation
 * subscribes to and deactivation unsubscribes from. That channel is the injected dispatcher, or
 * GlobalEvents when globalEvent is set. The event type is stored as a name string and resolved
 * again on each of these calls.
 */
using System;
using System.Linq;
using Telrotra.Utils.Events;
using Telrotra.Utils.Filter;
using Telrotra.Utils.Logging;
using Telrotra.Utils.NodeCore;
using UnityEngine;
using Telrotra.Utils.Extensions;

namespace Telrotra.Utils.Flow
{
    public class FlowEventRule : Rule
    {
        /// <summary>
        /// Type name of the awaited event, limited in the inspector to FlowEvent types; an empty
        /// name means no subscription is made.
        /// </summary>
        [TypeFilter(typeof(FlowEvent))] [SerializeField]
        private string eventType;
        
        [SerializeField]
        private bool globalEvent;

        /// <summary>
        /// Set by OnEvent and not cleared anywhere in this class, so after the first matching event
        /// the rule stays valid, even across deactivation.
        /// </summary>
        private bool receivedPermission;
        private IEventDispatcher communicationChannel;
        
        public Type EventType
        {
            get
            {
                if (!string.IsNullOrEmpty(eventType))
                {
                    return eventType.LoadType();
                }
                return null;
            }
        }

        public override bool Valid
        {
            get { return receivedPermission; }
        }

        public override string DisplayName
        {
            get
            {
                Type type = eventType.LoadType();
                // With no type set, this shows "<TRUE>". Otherwise only the last name segment is
                // shown, e.g. "Telrotra.Utils.Flow.NextEvent" becomes "NextEvent".
                string input = type != null ? type.FullName : "<TRUE>";
                return "Event: " + input.Split('.').LastOrDefault();
            }
        }

        public void InjectDependencies(IEventDispatcher communicationChannel, GlobalEvents globalEvents)
        {
            // The cast gives both branches of the conditional the same type.
            this.communicationChannel = !globalEvent ? communicationChannel : (IEventDispatcher)globalEvents;
        }

        public override void OnActivate()
        {
            base.OnActivate();

            if (!string.IsNullOrEmpty(eventType))
            {
                Type type = eventType.LoadType();

                // An unresolvable name logs an error and subscribes nothing, so the rule keeps
                // waiting.
                if (type == null)
                {
                    LogUtil.Error("[System]", this, "Attempted to subscribe for event type " + eventType + " but the type could not be resolved!");
                    return;
                }
                
                communicationChannel.SubscribeToType(type, OnEvent);
            }
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();

            if (!string.IsNullOrEmpty(eventType))
            {
                Type type = eventType.LoadType();

                if (type == null)
                {
                    LogUtil.Error("[System]", this, "Attempted to unsubscribe for event type " + eventType + " but the type could not be resolved!");
                    return;
                }
                
                communicationChannel.UnsubscribeToType(type, OnEvent);
            }
        }

        /// <summary>
        /// Takes no arguments: only the arrival of the event matters, not its content.
        /// </summary>
        private void OnEvent()
        {
            receivedPermission = true;
        }
    }
}
