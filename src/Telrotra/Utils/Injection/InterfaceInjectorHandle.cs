namespace Telrotra.Utils.Injection {
	using System;
	using UnityEngine;

	/// <summary>
	/// Given by an interface injector to each IInjectorInteractor it injects, to inject what the
	/// interactor creates. Objects injected for a context are recorded under it, for every handle of
	/// the layer stack alike, and are removed from the interface injector one by one
	/// (RemoveFromContext) or all at once (ClearContext); the handle itself is the context of what
	/// Inject injects, which Dispose removes.
	/// </summary>
	public class InterfaceInjectorHandle : IDisposable {

		private InterfaceInjector interfaceInjector;

		internal InterfaceInjectorHandle(InterfaceInjector interfaceInjector) {
			this.interfaceInjector = interfaceInjector;
		}

		/// <summary>
		/// The interface injector this handle injects into; null once the handle or the interface
		/// injector is disposed.
		/// </summary>
		public IInterfaceInjector Target {
			get {
				return interfaceInjector != null && !interfaceInjector.IsDisposed ? interfaceInjector : null;
			}
		}

		/// <summary>
		/// Injects target until this handle is disposed.
		/// </summary>
		public void Inject(object target) {
			InjectForContext(this, target);
		}

		/// <summary>
		/// Injects target until it is removed from context or context is cleared. Injecting an
		/// object again for another context does not inject it twice; it stays until no context
		/// holds it.
		/// </summary>
		public void InjectForContext(object context, object target) {
			if (Target == null) {
				Debug.LogWarning("[InterfaceInjectorHandle] " + target + " was not injected: the handle or its interface injector is disposed.");
				return;
			}
			interfaceInjector.InjectForContext(context, target);
		}

		public void RemoveFromContext(object context, object target) {
			if (Target != null) {
				interfaceInjector.RemoveFromContext(context, target);
			}
		}

		public void ClearContext(object context) {
			if (Target != null) {
				interfaceInjector.ClearContext(context);
			}
		}

		/// <summary>
		/// Removes what Inject injected and detaches the handle. Objects injected for other
		/// contexts stay with their contexts.
		/// </summary>
		public void Dispose() {
			if (interfaceInjector == null) {
				return;
			}
			ClearContext(this);
			interfaceInjector = null;
		}
	}
}
