namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// Press interaction that also reports a two-axis value.
	/// </summary>
	public interface IButtonAxis2DInteraction : IButtonInteraction, IAxis2DInteraction {
	}
}
