namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// A touch surface that also reports a one-axis value (a touch strip).
	/// </summary>
	public interface ITouchAxis1D : ITouch, IAxis1D {
	}
}
