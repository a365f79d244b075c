namespace Telrotra.Utils.Injection {
	using System;

	/// <summary>
	/// One binding of an injector, as seen from outside. Reading it never resolves anything.
	/// </summary>
	public interface IInstanceResolver {

		/// <summary>
		/// The bound type, not the type of the instance.
		/// </summary>
		Type Type { get; }

		bool WasResolved { get; }

		/// <summary>
		/// The last instance the binding produced, or null while WasResolved is false.
		/// </summary>
		object Instance { get; }
	}
}
