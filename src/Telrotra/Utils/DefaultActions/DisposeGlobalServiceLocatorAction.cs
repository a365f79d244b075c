/*
 * Disposes the shared GlobalServiceLocator instance once the state has started, after the base
 * start hook has run.
 */
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Filter;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Reflection;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.DefaultActions
{
	public class DisposeGlobalServiceLocatorAction : StateAction
	{
		protected override void OnStateStarted()
		{
			base.OnStateStarted();

			GlobalServiceLocator.Instance.Dispose();
		}
	}
}
