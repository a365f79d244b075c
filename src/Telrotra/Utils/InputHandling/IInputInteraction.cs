/*
 * Declares the shared contract for input interactions: the last active controller with its change
 * event, a string ID, and pausing and resuming input by a context object.
 */
namespace Telrotra.Utils.InputHandling {

	public interface IInputInteraction {

		event LastActiveControllerChangedHandler LastActiveControllerChangedEvent;
		IController LastActiveController { get; }
		string InteractionID { get; }
		bool IsInputProcessingPaused { get; }

		void PauseInputProcessing(object context);
		void ResumeInputProcessing(object context, bool ignoreContexts = false);
	}
}
