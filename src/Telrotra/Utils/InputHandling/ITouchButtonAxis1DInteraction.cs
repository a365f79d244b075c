namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// Touch-sensing press interaction that also reports a one-axis value.
	/// </summary>
	public interface ITouchButtonAxis1DInteraction : ITouchButtonInteraction, IAxis1DInteraction {
	}
}
