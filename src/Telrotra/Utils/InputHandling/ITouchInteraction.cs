namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// Implement this interface to represent a generic, general screen touch, i.e. touch that's not dedicated to a specific object or interaction.
	/// </summary>
	public interface ITouchInteraction : IInputInteraction {

		/// <summary>
		/// The handler receives the ongoing flag and both single-frame edges, so subscribers need
		/// not poll.
		/// </summary>
		event TouchChangedHandler TouchChangedEvent;

		float TouchStartTime { get; }
		float TouchEndTime { get; }
		float TouchDuration { get; }

		bool IsTouching { get; }
		bool TouchStartedThisFrame { get; }
		bool TouchEndedThisFrame { get; }
	}
}
