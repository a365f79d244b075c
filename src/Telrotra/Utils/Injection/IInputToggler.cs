namespace Telrotra.Utils.Injection {

	/// <summary>
	/// Takes input or ignores it as the InputTogglerModule it is injected into says.
	/// </summary>
	public interface IInputToggler {

		void EnableInput();

		void DisableInput();
	}
}
