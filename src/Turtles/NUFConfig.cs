/*
 * Serializable settings that decide whether the flow counts as active, by asking the scoped
 * service, which the global locator fetches on first use. IsNufActive combines two checks. The
 * first is any running state other than NOT_STARTED, used when anyNUFState is set. The second is
 * any listed specific state that is running or not yet completed.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
	[System.Serializable]
	public class NufConfig
	{
		[SerializeField]
		private bool anyNUFState;
		[SerializeField]
		private bool receiveUpdates;
		[SerializeField]
		[ConstantTag(typeof(string), typeof(NUFStates))]
		private string[] specificNUFStates;

		private NUFScopedService nufScopedService;
		
		public bool IsNufActive
		{
			get
			{
				// && binds tighter than ||, so the specific-state check applies even when
				// anyNUFState is false; an empty specificNUFStates list adds nothing.
				return this.anyNUFState && IsInAnyNufState() || IsInSpecificDisabledState();
			}
		}

		public bool ShouldCheckInUpdate
		{
			get
			{
				return this.receiveUpdates;
			}
		}

		private bool IsInSpecificDisabledState()
		{
			if (this.nufScopedService == null)
			{
				this.nufScopedService = GlobalServiceLocator.Instance.Get<NUFScopedService>(null);
			}
			foreach (string stateType in this.specificNUFStates)
			{
				if (this.nufScopedService.IsRunningState(stateType) || !this.nufScopedService.HasNUFStateBeenCompleted(stateType))
				{
					return true;
				}
			}
			return false;
		}

		private bool IsInAnyNufState()
		{
			if (this.nufScopedService == null)
			{
				this.nufScopedService = GlobalServiceLocator.Instance.Get<NUFScopedService>(null);
			}
			foreach (INUFState inufState in this.nufScopedService.RunningStates)
			{
				if (inufState.StateType != "NOT_STARTED")
				{
					return true;
				}
			}
			return false;
		}
	}
}
