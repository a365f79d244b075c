/*
 * State action that records its configured milestone when its state starts, either at once or
 * after a delay measured in real time or in scaled game time.
 */
using System.Collections;
using UnityEngine;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using Telrotra.Utils.Attributes;

namespace Turtles
{
	public class RecordUpsightMilestoneAction : StateAction
	{
		[SerializeField]
		[ConstantTag(typeof(string), typeof(UpsightMilestones))]
		private string scope;

		[SerializeField]
		private float delay;

		[SerializeField]
		private bool unscaled = true;
	
		private UpsightService upsightService;
		private CoroutineService coroutineService;
	
		public void InjectDependencies(UpsightService upsightService, CoroutineService coroutineService)
		{
			this.upsightService = upsightService;
			this.coroutineService = coroutineService;
		}
	
		protected override void OnStateStarted()
		{
			// Approximately treats tiny float noise as zero, so the milestone is recorded
			// synchronously and not a frame later through the coroutine.
			if (Mathf.Approximately(delay, 0))
			{
				upsightService.RecordMilestone(scope);
			}
			else
			{
				coroutineService.StartCoroutine(DelayedRecordMilestone(), this);
			}
		}

		private IEnumerator DelayedRecordMilestone()
		{
			// With unscaled true, which is the default, the wait ignores Time.timeScale, so a
			// paused game still records on time.
			if (unscaled)
			{
				yield return new WaitForSecondsRealtime(delay);
			}
			else
			{
				yield return new WaitForSeconds(delay);				
			}

			upsightService.RecordMilestone(scope);	
		}
	}
}
