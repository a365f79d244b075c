namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// A button that also reports a two-axis value (a clickable stick).
	/// </summary>
	public interface IButtonAxis2D : IButton, IAxis2D {
	}
}
