namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// Raised when the axis changed; axisDelta is the change since the previous frame.
	/// </summary>
	public delegate void Axis1DChangedHandler(IAxis1DInteraction interaction, float axis, float axisDelta);
}
