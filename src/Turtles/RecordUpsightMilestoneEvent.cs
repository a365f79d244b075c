/*
 * Immutable event that carries a milestone scope, which UpsightService records when the event is
 * published.
 */
using Telrotra.Utils.Events;

namespace Turtles
{
	public class RecordUpsightMilestoneEvent : IEvent
	{
		public string Scope { get; }
	
		public RecordUpsightMilestoneEvent(string scope)
		{
			Scope = scope;
		}
	}
}
