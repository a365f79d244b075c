/*
 * When the state starts, deactivates the layer if an activator was injected, then creates one
 * instance of each event type named in eventFilter and sends it. With useGlobalEvents set, the
 * events go to GlobalEvents. Otherwise they go to the injected dispatcher, or, when that
 * dispatcher is an EventRemapper, straight to its destination dispatcher. Events are always sent
 * after the deactivation call.
 */
using System;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Filter;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Reflection;
using UnityEngine;

namespace Telrotra.Utils.DefaultActions
{
	public class CloseLayerAndDispatchEventsAction : StateAction
	{
		[SerializeField]
		[TypeFilter(typeof(IEvent))]
		private string[] eventFilter;
		[SerializeField]
		private bool useGlobalEvents;
		private IEventDispatcher communicationChannel;
		private ILayerActivator activator;
		private GlobalEvents globalEvents;

		public void InjectDependencies(ILayerActivator activator, IEventDispatcher communicationChannel, GlobalEvents globalEvents)
		{
			this.activator = activator;
			this.communicationChannel = communicationChannel;
            this.globalEvents = globalEvents;
		}

		protected override void OnStateStarted()
		{
			base.OnStateStarted();

			if (this.activator != null)
            {
				this.activator.Deactivate();
			}

            if (useGlobalEvents == true)
            {
                for (int i = 0; i < this.eventFilter.Length; i++)
                {
                    // Activator.CreateInstance needs a public parameterless constructor on each
                    // listed type and throws if there is none.
                    globalEvents.Invoke((IEvent)Activator.CreateInstance(this.eventFilter[i].LoadType()));                
                }
            }
            else if (this.communicationChannel != null)
			{
                // For a remapper, its own Invoke is bypassed and the destination dispatcher
                // receives the events directly.
                EventRemapper remapper = this.communicationChannel as EventRemapper;

                for (int i = 0; i < this.eventFilter.Length; i++)
                {
                    if (remapper != null)
                    {
                        remapper.DestinationDispatcher.Invoke((IEvent)Activator.CreateInstance(this.eventFilter[i].LoadType()));
                    }
                    else
                    {
                        this.communicationChannel.Invoke((IEvent)Activator.CreateInstance(this.eventFilter[i].LoadType()));
                    }
                }
			}
		}
	}
}
