namespace Telrotra.Utils.Injection {

	/// <summary>
	/// An object that injects what it creates itself. An interface injector that injects it hands
	/// it a handle to do so.
	/// </summary>
	public interface IInjectorInteractor {

		void RegisterInjector(InterfaceInjectorHandle injector);
	}
}
