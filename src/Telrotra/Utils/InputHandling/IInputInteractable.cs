/*
 * Declares one controller input element with its configuration, an existence flag and an update
 * call.
 */
namespace Telrotra.Utils.InputHandling {
	
	public interface IInputInteractable {
		IInputInteractableConfiguration Configuration { get; }
		bool Exists { get; }
		void Update();
	}
}
