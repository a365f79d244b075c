namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// A touch surface that also reports a two-axis value (a touch pad).
	/// </summary>
	public interface ITouchAxis2D : ITouch, IAxis2D {
	}
}
