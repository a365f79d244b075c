using System.Collections.Generic;

namespace Telrotra.Utils.InputHandling {

	/// <summary>
	/// Represents a physical input controller, such as an Xbox controller or an HTC Vive. A controller can have an arbitrary amount of input interactions. These can map to physical buttons, axes etc. but also to touch screen buttons and virtual things (such as gaze control).
	/// </summary>
	public interface IController {

		/// <summary>
		/// Lookup by interaction ID resolves against these configurations rather than the live
		/// interactables, since these stay fixed for the controller's lifetime.
		/// </summary>
		IEnumerable<IInputInteractableConfiguration> RegisteredInputInteractables { get; } // configurations for all input interactables the controller registered with initially. Doesn't change throughout the lifetime of the controller instance.
		IEnumerable<IInputInteractable> Interactables { get; } // interactables, i.e. buttons, axis, etc. the controller wants to make available. Note that this might change throughout the lifetime of a controller, e.g. when a new hand is detected.

		bool IsConnected { get; } // whether the controller is currently connected
		/// <summary>
		/// Callers must handle a missing interactable, because the requested ID may not exist on
		/// this controller.
		/// </summary>
		T GetInteractable<T>(byte id) where T : IInputInteractable; // return the interactable with supplied ID if it exists on this controller, otherwise return null
		/// <summary>
		/// Only the active controller is updated, so interactables on other controllers hold stale
		/// values between frames.
		/// </summary>
		void UpdateInteractables(); // called every frame on the active controller to update all available interactables
		IInputInteractableConfiguration GetConfigurationForID(byte id);
	}
}
