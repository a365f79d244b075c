namespace Telrotra.Utils.Injection {
	using System;

	/// <summary>
	/// Returned by Bind&lt;T&gt;(string). Each To method replaces whatever T and the identifier
	/// were bound to before.
	/// </summary>
	public interface IInstanceProviderBinding<T> {

		void ToInstance(T instance);

		/// <summary>
		/// func runs when the binding is first resolved and receives the injector that holds the
		/// binding. A single binding keeps the first result.
		/// </summary>
		// isSingle defaults to true. No caller passes false, and ActorFactory binds GRAPHIC and
		// ROOT_GAMEOBJECT without the flag yet reads them many times while needing one graphic and
		// one root, and reads executors and infos with GetAll after ResolveAll has already made
		// them; so its "each time the binding is resolved" happens once per injector.
		void ToFunc(Func<IDependencyInjector, T> func, bool isSingle = true);

		void ToConstructor<TImplementation>(int constructorIndex = 0, bool isSingle = true) where TImplementation : T;
	}
}
