/*
 * Declares a button input contract on top of IInputInteraction, with down and up events, press
 * timing and per-frame down and up state.
 */
namespace Telrotra.Utils.InputHandling {
	public interface IButtonInteraction : IInputInteraction {

		event ButtonHandler ButtonDownEvent;
		event ButtonHandler ButtonUpEvent;

		float ButtonDownDurationSeconds { get; }
		float ButtonDownStartTimestamp { get; }
		bool IsButtonDown { get; }
		bool IsButtonUp { get; }
		bool ButtonDownThisFrame { get; }
		bool ButtonUpThisFrame { get; }
	}
}
