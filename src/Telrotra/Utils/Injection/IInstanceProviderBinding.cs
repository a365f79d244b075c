namespace Telrotra.Utils.Injection {
	using System;

	/// <summary>
	/// Returned by Bind(Type, string). Each To method replaces whatever the type and identifier
	/// were bound to before.
	/// </summary>
	public interface IInstanceProviderBinding {

		void ToInstance(object instance);

		/// <summary>
		/// func runs when the binding is first resolved and receives the injector that holds the
		/// binding. A single binding keeps the first result.
		/// </summary>
		void ToFunc(Func<IDependencyInjector, object> func, bool isSingle = true);

		/// <summary>
		/// Builds type with its constructor at constructorIndex (in the order of
		/// type.GetConstructors()), resolving the parameters through the injector.
		/// </summary>
		void ToConstructor(Type type, int constructorIndex = 0, bool isSingle = true);
	}
}
