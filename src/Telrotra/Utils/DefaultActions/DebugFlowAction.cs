/*
 * A state action whose start and stop hooks only call the base implementations, adding no
 * behaviour beyond StateAction.
 */
using Telrotra.Utils.Logging;
using UnityEngine;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Filter;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Reflection;

namespace Telrotra.Utils.DefaultActions
{
	public class DebugFlowAction : StateAction
	{
		protected override void OnStateStarted()
		{
			base.OnStateStarted();
		}

		protected override void OnStateStopped()
		{
			base.OnStateStopped();
		}
	}
}
