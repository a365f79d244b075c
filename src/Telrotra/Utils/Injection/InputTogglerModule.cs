namespace Telrotra.Utils.Injection {
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Registers the IInputTogglers injected into it, those of a GameObject's whole hierarchy
	/// included, and enables or disables them all as its layer asks through EnableInput and
	/// DisableInput. A toggler is brought to the current state as it is injected. Its manager
	/// may keep them disabled while a layer above blocks interaction (see InputTogglerManager).
	/// </summary>
	public class InputTogglerModule : IInjectorModule, IDisposable {

		private readonly InputTogglerManager manager;
		private readonly string name;
		private readonly List<IInputToggler> togglers = new List<IInputToggler>();
		// EnableInput and DisableInput calls so far.
		private int requestCount;
		// For a clone: the request count of its source when it was made. For a source: that count
		// of the last clone that opened, so a push is undone only if nothing changed since.
		private int sourceRequestCountAtClone;
		private int requestCountAtLastPush = -1;
		private bool disposed;

		public InputTogglerModule(InputTogglerManager manager, bool blockInteraction, string name = "") : this(manager, blockInteraction, name, null) {
		}

		private InputTogglerModule(InputTogglerManager manager, bool blockInteraction, string name, InputTogglerModule source) {
			this.manager = manager ?? new InputTogglerManager();
			this.name = name;
			BlockInteraction = blockInteraction;
			Source = source;
			if (source != null) {
				sourceRequestCountAtClone = source.requestCount;
			}
		}

		internal bool BlockInteraction { get; }

		/// <summary>
		/// The module this one was cloned from: the module of the layer it was pushed onto.
		/// </summary>
		internal InputTogglerModule Source { get; }

		/// <summary>
		/// What the layer last asked for.
		/// </summary>
		internal bool InputRequested { get; private set; } = true;

		/// <summary>
		/// What the togglers were last told.
		/// </summary>
		internal bool InputEnabled { get; private set; } = true;

		/// <summary>
		/// A module for a layer pushed onto this one: same manager, blocking flag and name, no
		/// togglers yet.
		/// </summary>
		public IInjectorModule Clone() {
			return new InputTogglerModule(manager, BlockInteraction, name, this);
		}

		public void Inject(object o) {
			if (disposed) {
				return;
			}
			List<IInputToggler> added = new List<IInputToggler>();
			foreach (IInputToggler toggler in FindTogglers(o)) {
				if (!togglers.Contains(toggler) && !added.Contains(toggler)) {
					added.Add(toggler);
				}
			}
			if (added.Count == 0) {
				return;
			}
			manager.Open(this);
			togglers.AddRange(added);
			foreach (IInputToggler toggler in added) {
				Toggle(toggler, InputEnabled);
			}
		}

		/// <summary>
		/// The togglers are dropped as they are; a destroyed GameObject drops every destroyed
		/// toggler.
		/// </summary>
		public void Remove(object o) {
			if (DependencyInjector.IsNull(o)) {
				togglers.RemoveAll(DependencyInjector.IsNull);
				return;
			}
			foreach (IInputToggler toggler in FindTogglers(o)) {
				togglers.Remove(toggler);
			}
		}

		public void DisableInput() {
			Request(false);
		}

		public void EnableInput() {
			Request(true);
		}

		/// <summary>
		/// The layer has closed: the module leaves its manager's stack and forgets its togglers,
		/// which are left as they are.
		/// </summary>
		public void Dispose() {
			if (disposed) {
				return;
			}
			disposed = true;
			manager.Close(this);
			togglers.Clear();
		}

		public override string ToString() {
			return GetType().Name + " (" + name + ")";
		}

		internal void OnPushedLayerOpened(InputTogglerModule clone) {
			requestCountAtLastPush = clone.sourceRequestCountAtClone;
		}

		/// <summary>
		/// Pushing a layer disables the input of the layer under it. When the last layer pushed
		/// onto this one closes and this layer has asked for nothing since the push, it gets its
		/// input back. Otherwise its own requests stand: a state change under way will enable it,
		/// and a layer closing stays disabled.
		/// </summary>
		internal void OnLastPushedLayerClosed() {
			if (!InputRequested && requestCount == requestCountAtLastPush) {
				InputRequested = true;
			}
		}

		internal void Apply(bool enabled) {
			if (enabled == InputEnabled) {
				return;
			}
			InputEnabled = enabled;
			foreach (IInputToggler toggler in togglers.ToArray()) {
				Toggle(toggler, enabled);
			}
		}

		private void Request(bool enabled) {
			if (disposed) {
				return;
			}
			requestCount++;
			InputRequested = enabled;
			if (manager.IsOpen(this)) {
				manager.Refresh();
			} else {
				manager.Open(this);
			}
		}

		private void Toggle(IInputToggler toggler, bool enabled) {
			if (DependencyInjector.IsNull(toggler)) {
				togglers.Remove(toggler);
				return;
			}
			try {
				if (enabled) {
					toggler.EnableInput();
				} else {
					toggler.DisableInput();
				}
			} catch (Exception exception) {
				Debug.LogException(exception);
			}
		}

		private static IEnumerable<IInputToggler> FindTogglers(object o) {
			if (DependencyInjector.IsNull(o)) {
				return new IInputToggler[0];
			}
			GameObject gameObject = o as GameObject;
			if (gameObject != null) {
				return gameObject.GetComponentsInChildren<IInputToggler>(true);
			}
			IInputToggler toggler = o as IInputToggler;
			return toggler != null ? new[] { toggler } : new IInputToggler[0];
		}
	}
}
