namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// A touch-sensing button that also reports a two-axis value (a clickable touch pad).
	/// </summary>
	public interface ITouchButtonAxis2D : ITouchButton, IAxis2D {
	}
}
