namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// A button that also reports a one-axis value.
	/// </summary>
	public interface IButtonAxis1D : IButton, IAxis1D {
	}
}
