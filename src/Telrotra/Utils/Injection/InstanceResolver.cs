namespace Telrotra.Utils.Injection {
	using System;

	/// <summary>
	/// The binding of one type and identifier inside a DependencyInjector: an instance, or a
	/// provider run on resolution. A single resolver keeps the first value its provider returns.
	/// </summary>
	internal class InstanceResolver : IInstanceResolver {

		public const string InstanceKind = "instance";
		public const string FuncKind = "func";
		public const string ConstructorKind = "constructor";

		private readonly Func<IDependencyInjector, object> provider;
		private object instance;
		private bool createdInstance;

		public Type Type { get; }

		public string Identifier { get; }

		public bool IsSingle { get; }

		/// <summary>
		/// What the type is bound to: InstanceKind, FuncKind or ConstructorKind.
		/// </summary>
		public string Kind { get; }

		public bool WasResolved { get; private set; }

		/// <summary>
		/// True while the provider runs, so that a request for the same binding from inside it
		/// can be told apart from an ordinary one.
		/// </summary>
		public bool IsResolving { get; private set; }

		public object Instance {
			get {
				return WasResolved ? instance : null;
			}
		}

		/// <summary>
		/// True when the kept instance was made by this resolver's own provider: not an instance
		/// handed to ToInstance, nor one copied from the injector this one was cloned from.
		/// </summary>
		public bool CreatedInstance {
			get {
				return IsSingle && WasResolved && createdInstance;
			}
		}

		public InstanceResolver(Type type, string identifier, object instance) {
			Type = type;
			Identifier = identifier;
			Kind = InstanceKind;
			IsSingle = true;
			this.instance = instance;
			WasResolved = true;
		}

		public InstanceResolver(Type type, string identifier, Func<IDependencyInjector, object> provider, bool isSingle, string kind) {
			Type = type;
			Identifier = identifier;
			Kind = kind;
			IsSingle = isSingle;
			this.provider = provider;
		}

		private InstanceResolver(InstanceResolver original) {
			Type = original.Type;
			Identifier = original.Identifier;
			Kind = original.Kind;
			IsSingle = original.IsSingle;
			provider = original.provider;
			instance = original.instance;
			WasResolved = original.WasResolved;
		}

		/// <summary>
		/// injector is handed to the provider; it is the injector that holds this resolver.
		/// </summary>
		public object Resolve(IDependencyInjector injector) {
			if (provider == null || (IsSingle && WasResolved)) {
				return instance;
			}
			object value;
			IsResolving = true;
			try {
				value = provider(injector);
			} catch (Exception e) {
				// A provider that fails resolves to null, as an unbound type does; the failure is
				// logged and kept, so it is not tried again on every request.
				UnityEngine.Debug.LogException(e);
				value = null;
			} finally {
				IsResolving = false;
			}
			instance = value;
			createdInstance = true;
			WasResolved = true;
			return value;
		}

		/// <summary>
		/// A copy with the same provider and the same kept instance, which it does not count as
		/// its own.
		/// </summary>
		public InstanceResolver Copy() {
			return new InstanceResolver(this);
		}
	}
}
