namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// A button that also reports whether a finger rests on it (a trigger with a touch sensor).
	/// </summary>
	public interface ITouchButton : IButton, ITouch {
	}
}
