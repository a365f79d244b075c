/*
 * Attaches to application focus changes when dependencies are injected and detaches when its state
 * stops or it is disposed.
 */
using System;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using UnityEngine;
using Telrotra.Utils.Attributes;

namespace Turtles
{
	/// <summary>
	/// Records the milestone each time the app regains focus while its state is active.
	/// </summary>
	public class RecordUpsightMilestoneUponResumeAction : StateAction, IDisposable
	{
		[SerializeField]
		[ConstantTag(typeof(string), typeof(UpsightMilestones))]
		private string scope;
	
		private UpsightService upsightService;
		private UnityCallbackService unityCallbackService;
	
		public void InjectDependencies(UpsightService upsightService, UnityCallbackService unityCallbackService)
		{
			this.upsightService = upsightService;
			this.unityCallbackService = unityCallbackService;

			// The handler is attached at injection time, not at state start, and only
			// OnStateStopped or Dispose detaches it.
			unityCallbackService.ApplicationFocusEvent += OnGameResume;
		}
	
		protected override void OnStateStopped()
		{
			Dispose();
		}
	
		public void Dispose()
		{
			unityCallbackService.ApplicationFocusEvent -= OnGameResume;
		}

		private void OnGameResume(bool focussed)
		{
			// Losing focus also raises the event with false, which is ignored.
			if (focussed) upsightService.RecordMilestone(scope);
		}
	}
}
