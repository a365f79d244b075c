namespace Telrotra.Utils.InputHandling {
	/// <summary>
	/// Raised on a press or a release; the interaction holds the new state.
	/// </summary>
	public delegate void ButtonHandler(IButtonInteraction interaction);
}
