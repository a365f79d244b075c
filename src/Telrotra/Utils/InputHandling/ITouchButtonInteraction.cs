namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// Press interaction that also reports touch changes.
	/// </summary>
	public interface ITouchButtonInteraction : IButtonInteraction, ITouchInteraction {
	}
}
