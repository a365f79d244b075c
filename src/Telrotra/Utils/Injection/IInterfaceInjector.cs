namespace Telrotra.Utils.Injection {
	using System;

	/// <summary>
	/// Injects objects into each of its modules and removes them from each again. Clone gives an
	/// interface injector with clones of the modules.
	/// </summary>
	public interface IInterfaceInjector : IInjectorModule, IDisposable {

		/// <summary>
		/// The first module that is a T, or null when there is none.
		/// </summary>
		T GetModule<T>() where T : class;

		void AddModule(IInjectorModule module);

		void RemoveModule(IInjectorModule module);
	}
}
