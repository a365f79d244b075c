namespace Telrotra.Utils.Injection {
	using System;
	using System.Collections.Generic;
	using Telrotra.Utils.Services;
	using UnityEngine;

	/// <summary>
	/// Calls Update once a frame, on the UpdateEvent of the callback service, on every IUpdatable
	/// injected into it until it is removed. Objects are updated in the order they were injected.
	/// </summary>
	public class CallbackModule : IInjectorModule, IDisposable {

		private readonly UnityCallbackService service;
		private readonly List<IUpdatable> updatables = new List<IUpdatable>();
		private bool subscribed;

		public CallbackModule(UnityCallbackService service) {
			if (service == null) {
				Debug.LogError("[CallbackModule] No UnityCallbackService: injected IUpdatables will not be updated.");
			}
			this.service = service;
		}

		/// <summary>
		/// A module on the same service that updates nothing yet: the objects of this module stay
		/// with it.
		/// </summary>
		public IInjectorModule Clone() {
			return new CallbackModule(service);
		}

		/// <summary>
		/// A MonoBehaviour is left out, since Unity already sends it Update. An object injected
		/// twice is still updated once a frame.
		/// </summary>
		public void Inject(object o) {
			IUpdatable updatable = o as IUpdatable;
			if (updatable == null || o is MonoBehaviour || updatables.Contains(updatable)) {
				return;
			}
			updatables.Add(updatable);
			Subscribe();
		}

		public void Remove(object o) {
			IUpdatable updatable = o as IUpdatable;
			if (updatable == null || !updatables.Remove(updatable)) {
				return;
			}
			if (updatables.Count == 0) {
				Unsubscribe();
			}
		}

		public void Dispose() {
			updatables.Clear();
			Unsubscribe();
		}

		private void Subscribe() {
			if (subscribed || service == null) {
				return;
			}
			service.UpdateEvent += OnUpdate;
			subscribed = true;
		}

		private void Unsubscribe() {
			if (!subscribed) {
				return;
			}
			service.UpdateEvent -= OnUpdate;
			subscribed = false;
		}

		/// <summary>
		/// An update may inject or remove objects: one injected now is first updated next frame, one
		/// removed now is not updated any more. An exception is logged and the others are still
		/// updated, as Unity does with its own messages.
		/// </summary>
		private void OnUpdate() {
			foreach (IUpdatable updatable in updatables.ToArray()) {
				if (!updatables.Contains(updatable)) {
					continue;
				}
				if (DependencyInjector.IsNull(updatable)) {
					Remove(updatable);
					continue;
				}
				try {
					updatable.Update();
				} catch (Exception exception) {
					Debug.LogException(exception);
				}
			}
		}
	}
}
