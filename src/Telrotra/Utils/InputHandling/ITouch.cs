/*
 * Declares a touch interactable with float start, end and duration times and touch state flags.
 */
namespace Telrotra.Utils.InputHandling {
	public interface ITouch : IInputInteractable {

		float TouchStart { get; }
		float TouchEnd { get; }
		float TouchDuration { get; }

		bool IsTouching { get; }
		bool OnTouchStart { get; }
		bool OnTouchEnd { get; }
	}
}
