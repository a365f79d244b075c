namespace Telrotra.Utils.InputHandling {

	/// <summary>
	/// Represents a handed VR controller, such as an HTC Vive or Oculus Touch, i.e. a controller that's tracked both positionally and rotationally, and has knowledge of left and right hands.
	/// </summary>
	public interface IHandedVRController : ITrackedController {
		
		/// <summary>
		/// Primary hand is reported separately from left or right, so either hand can be the
		/// primary one.
		/// </summary>
		bool IsPrimaryHand { get; }
		bool IsRightHand { get; }
		bool IsLeftHand { get; }
	}
}
