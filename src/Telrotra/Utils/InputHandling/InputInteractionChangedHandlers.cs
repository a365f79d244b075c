/*
 * Declares the callback signatures for a change of last active controller, passing the old and new
 * controller, and for touch state changes.
 */
namespace Telrotra.Utils.InputHandling {

	public delegate void LastActiveControllerChangedHandler(IController oldController, IController newController);
	public delegate void TouchChangedHandler(ITouchInteraction interaction, bool isTouching, bool startedTouching, bool stoppedTouching);
}
