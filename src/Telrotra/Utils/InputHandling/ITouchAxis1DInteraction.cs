namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// Touch interaction that also reports a one-axis value.
	/// </summary>
	public interface ITouchAxis1DInteraction : ITouchInteraction, IAxis1DInteraction {
	}
}
