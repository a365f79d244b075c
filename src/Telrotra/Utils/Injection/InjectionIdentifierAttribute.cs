namespace Telrotra.Utils.Injection {
	using System;

	/// <summary>
	/// Resolves a parameter of an injection method or constructor by its type and this identifier
	/// instead of by its type alone.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	public class InjectionIdentifierAttribute : Attribute {

		public string Identifier { get; }

		public InjectionIdentifierAttribute(string identifier) {
			Identifier = identifier;
		}
	}
}
