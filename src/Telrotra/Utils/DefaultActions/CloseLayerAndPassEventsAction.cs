/*
 * When the state starts, deactivates the layer and then, if the injected dispatcher is an
 * EventRemapper and the TypeMap holds at least one mapping, asks the remapper to forward the
 * filtered events.
 */
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Filter;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Reflection;
using UnityEngine;

namespace Telrotra.Utils.DefaultActions
{
	public class CloseLayerAndPassEventsAction : StateAction
	{
		[SerializeField]
		private TypeMap eventFilter = new TypeMap();

		private EventRemapper eventRemapper;
		private ILayerActivator activator;
		
		public void InjectDependencies(ILayerActivator activator, IEventDispatcher communicationChannel)
		{
			this.activator = activator;
			
			// A dispatcher of any other type leaves eventRemapper null, so only the deactivation
			// happens.
			this.eventRemapper = communicationChannel as EventRemapper;
		}

		protected override void OnStateStarted()
		{
			base.OnStateStarted();

			if (this.activator != null)
			{
				this.activator.Deactivate();
			}

			if (this.eventRemapper != null && this.eventFilter.HasAnyMapping() == true)
			{
				this.eventRemapper.ForwardFilteredEvents(this.eventFilter);
			}
		}
	}
}
