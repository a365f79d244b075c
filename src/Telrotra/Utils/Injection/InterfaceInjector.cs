namespace Telrotra.Utils.Injection {
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Injects objects into each of its modules, in list order, and removes them from each, such
	/// as a dependency injector, a CallbackModule and an InputTogglerModule. The module list is the
	/// one given, not a copy, so modules added to it later take part. An injected
	/// IInjectorInteractor gets an InterfaceInjectorHandle of its own.
	/// </summary>
	public class InterfaceInjector : IInterfaceInjector {

		/// <summary>
		/// An object injected through a handle, with the interface injector it went to.
		/// </summary>
		private struct ContextEntry {
			public InterfaceInjector Injector;
			public object Target;
		}

		private readonly List<IInjectorModule> modules;
		// What handles injected, by context. An interface injector and its clones, the layers of
		// one stack, share this table, so a context spanning layers is cleared from any of them.
		private readonly Dictionary<object, List<ContextEntry>> contexts;
		private bool disposed;

		public InterfaceInjector(List<IInjectorModule> modules) : this(modules, new Dictionary<object, List<ContextEntry>>()) {
		}

		private InterfaceInjector(List<IInjectorModule> modules, Dictionary<object, List<ContextEntry>> contexts) {
			this.modules = modules;
			this.contexts = contexts;
		}

		internal bool IsDisposed {
			get {
				return disposed;
			}
		}

		public T GetModule<T>() where T : class {
			foreach (IInjectorModule module in modules) {
				T found = module as T;
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		public void AddModule(IInjectorModule module) {
			if (module != null && !modules.Contains(module)) {
				modules.Add(module);
			}
		}

		public void RemoveModule(IInjectorModule module) {
			modules.Remove(module);
		}

		/// <summary>
		/// The modules see o first, so an IInjectorInteractor has its dependencies before it gets
		/// its handle.
		/// </summary>
		public void Inject(object o) {
			if (o == null) {
				return;
			}
			if (disposed) {
				Debug.LogWarning("[InterfaceInjector] " + o + " was injected after the interface injector was disposed; it is ignored.");
				return;
			}
			foreach (IInjectorModule module in modules.ToArray()) {
				module.Inject(o);
			}
			IInjectorInteractor interactor = o as IInjectorInteractor;
			if (interactor != null) {
				interactor.RegisterInjector(new InterfaceInjectorHandle(this));
			}
		}

		public void Remove(object o) {
			if (o == null) {
				return;
			}
			foreach (IInjectorModule module in modules.ToArray()) {
				module.Remove(o);
			}
		}

		/// <summary>
		/// A new interface injector over a new list holding a clone of each module, so modules can
		/// be swapped or rebound on the clone without touching this one. Nothing injected into this
		/// one is injected into the clone.
		/// </summary>
		public IInjectorModule Clone() {
			List<IInjectorModule> clonedModules = new List<IInjectorModule>(modules.Count);
			foreach (IInjectorModule module in modules) {
				clonedModules.Add(module.Clone());
			}
			return new InterfaceInjector(clonedModules, contexts);
		}

		/// <summary>
		/// Removes what handles injected into this interface injector, detaches its handles and
		/// disposes its modules. Dependency injectors are left alone: they can be shared with
		/// the caller that supplied them, or with other layers.
		/// </summary>
		public void Dispose() {
			if (disposed) {
				return;
			}
			foreach (object context in new List<object>(contexts.Keys)) {
				List<ContextEntry> entries = contexts[context];
				List<ContextEntry> own = entries.FindAll(entry => entry.Injector == this);
				entries.RemoveAll(entry => entry.Injector == this);
				if (entries.Count == 0) {
					contexts.Remove(context);
				}
				foreach (ContextEntry entry in own) {
					if (!IsHeld(entry.Target)) {
						Remove(entry.Target);
					}
				}
			}
			disposed = true;
			foreach (IInjectorModule module in modules.ToArray()) {
				IDisposable disposable = module as IDisposable;
				if (disposable != null && !(module is IDependencyInjector)) {
					disposable.Dispose();
				}
			}
		}

		/// <summary>
		/// Injects target unless a context already holds it here, and records it under context.
		/// </summary>
		internal void InjectForContext(object context, object target) {
			if (target == null) {
				return;
			}
			List<ContextEntry> entries;
			if (!contexts.TryGetValue(context, out entries)) {
				entries = new List<ContextEntry>();
				contexts[context] = entries;
			}
			if (entries.Exists(entry => entry.Injector == this && ReferenceEquals(entry.Target, target))) {
				return;
			}
			bool held = IsHeld(target);
			entries.Add(new ContextEntry { Injector = this, Target = target });
			if (!held) {
				Inject(target);
			}
		}

		/// <summary>
		/// Drops target from context, and removes it from the interface injector it was injected
		/// into once no other context holds it there.
		/// </summary>
		internal void RemoveFromContext(object context, object target) {
			List<ContextEntry> entries;
			if (context == null || target == null || !contexts.TryGetValue(context, out entries)) {
				return;
			}
			int index = entries.FindIndex(entry => ReferenceEquals(entry.Target, target));
			if (index < 0) {
				return;
			}
			InterfaceInjector injector = entries[index].Injector;
			entries.RemoveAt(index);
			if (entries.Count == 0) {
				contexts.Remove(context);
			}
			injector.Release(target);
		}

		/// <summary>
		/// Drops everything recorded under context, latest first, as RemoveFromContext does.
		/// </summary>
		internal void ClearContext(object context) {
			List<ContextEntry> entries;
			if (context == null || !contexts.TryGetValue(context, out entries)) {
				return;
			}
			contexts.Remove(context);
			for (int i = entries.Count - 1; i >= 0; i--) {
				entries[i].Injector.Release(entries[i].Target);
			}
		}

		private void Release(object target) {
			if (!disposed && !IsHeld(target)) {
				Remove(target);
			}
		}

		/// <summary>
		/// Whether a context still holds target in this interface injector.
		/// </summary>
		private bool IsHeld(object target) {
			foreach (List<ContextEntry> entries in contexts.Values) {
				if (entries.Exists(entry => entry.Injector == this && ReferenceEquals(entry.Target, target))) {
					return true;
				}
			}
			return false;
		}
	}
}
