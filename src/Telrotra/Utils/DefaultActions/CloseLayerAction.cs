/*
 * Deactivates the injected layer activator as soon as the state has started. InjectDependencies
 * must run first, because the activator is used without a null check.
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
	public class CloseLayerAction : StateAction
	{
		private ILayerActivator activator;
		
		public void InjectDependencies(ILayerActivator activator)
		{
			this.activator = activator;
		}

		protected override void OnStateStarted()
		{
			base.OnStateStarted();

			this.activator.Deactivate();
		}
	}
}
