namespace Telrotra.Utils.Injection {

	/// <summary>
	/// A part of an injector that handles objects as they are injected and removed, such as a
	/// dependency injector or a module of an interface injector.
	/// </summary>
	public interface IInjectorModule {

		IInjectorModule Clone();

		void Inject(object o);

		/// <summary>
		/// Undoes what the module registered for o when it was injected.
		/// </summary>
		void Remove(object o);
	}
}
