namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// Press interaction that also reports a one-axis value.
	/// </summary>
	public interface IButtonAxis1DInteraction : IButtonInteraction, IAxis1DInteraction {
	}
}
