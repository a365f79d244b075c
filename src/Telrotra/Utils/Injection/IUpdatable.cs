namespace Telrotra.Utils.Injection {

	/// <summary>
	/// Updated once a frame by the CallbackModule it is injected into, until it is removed.
	/// </summary>
	public interface IUpdatable {

		void Update();
	}
}
