namespace Telrotra.Utils.Injection {
	using System;
	using System.Collections.Generic;
	using System.Reflection;

	/// <summary>
	/// Holds bindings from a type and an optional identifier (null is the default binding) to an
	/// instance, a function or a constructor, and fills the parameters of injection methods,
	/// constructors and methods from them. A type nothing is bound to resolves to null, or to the
	/// default value of a value type.
	/// </summary>
	public interface IDependencyInjector : IInjectorModule, IDisposable {

		IEnumerable<IDependencyInjector> AggregatedInjectors { get; }

		/// <summary>
		/// An aggregated injector is searched after this injector's own bindings.
		/// </summary>
		void Aggregate(IDependencyInjector injector);

		void Deaggregate(IDependencyInjector injector);

		IInstanceProviderBinding<T> Bind<T>(string identifier = null);

		IInstanceProviderBinding Bind(Type type, string identifier = null);

		bool Contains<T>(string identifier = null, bool includeDerivedTypes = true, bool searchAggregatedInjectors = true);

		bool Contains(Type type, string identifier = null, bool includeDerivedTypes = true, bool searchAggregatedInjectors = true);

		/// <summary>
		/// callHierarchy is the includeDerivedTypes flag of Get(Type, …): a binding of a type
		/// derived from T also answers. globalFallback is searchAggregatedInjectors.
		/// </summary>
		T Get<T>(string identifier = null, bool callHierarchy = true, bool globalFallback = true);

		object Get(Type type, string identifier = null, bool includeDerivedTypes = true, bool searchAggregatedInjectors = true);

		List<T> GetAll<T>(bool includeDerivedTypes = true);

		List<object> GetAll(Type type, bool includeDerivedTypes = true);

		T Instantiate<T>(int constructorIndex = 0);

		object Instantiate(Type type, int constructorIndex = 0);

		object InvokeMethod(MethodInfo methodInfo, object target);

		string Log();

		void ResolveAll();

		bool Unbind<T>(string identifier = null);

		bool Unbind(Type type, string identifier = null);
	}
}
