namespace Telrotra.Utils.Injection {
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Makes bindings in an injector on request.
	/// </summary>
	public interface IBindingProvider {

		/// <summary>
		/// The type and identifier of each binding ProvideBindings makes, or null when they are not
		/// declared.
		/// </summary>
		List<KeyValuePair<Type, string>> Bindings { get; }

		void ProvideBindings(IDependencyInjector injector);
	}
}
