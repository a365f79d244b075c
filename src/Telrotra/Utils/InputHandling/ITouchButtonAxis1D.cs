namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// A touch-sensing button that also reports a one-axis value.
	/// </summary>
	public interface ITouchButtonAxis1D : ITouchButton, IAxis1D {
	}
}
