/*
 * Initializes the Upsight library with debug logging and records milestones either through direct
 * RecordMilestone calls or through RecordUpsightMilestoneEvent messages from GlobalEvents. Each
 * record also prepares a billboard for the same scope.
 */
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
	public class UpsightService : IBootstrapService
	{
		public UpsightService(GlobalEvents globalEvents)
		{
			globalEvents.Subscribe<RecordUpsightMilestoneEvent>(OnRecordUpsightMilestoneEvent);

			Upsight.init();
			Upsight.setLoggerLevel(UpsightLoggerLevel.Debug);
		}

		public void RecordMilestone(string scope)
		{
			Upsight.recordMilestoneEvent(scope, null);
			Upsight.prepareBillboard(scope);
		}
	
		private void OnRecordUpsightMilestoneEvent(RecordUpsightMilestoneEvent recordUpsightMilestoneEvent)
		{
			RecordMilestone(recordUpsightMilestoneEvent.Scope);
		}
	}
}
