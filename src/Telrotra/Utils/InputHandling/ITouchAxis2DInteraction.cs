namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// Touch interaction that also reports a two-axis value.
	/// </summary>
	public interface ITouchAxis2DInteraction : ITouchInteraction, IAxis2DInteraction {
	}
}
