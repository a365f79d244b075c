/*
 * Runs the inventory physics on each scope update while a graphic exists, and resets its animators
 * when the scope stops. The stopping-immediately path sets a flag that skips that reset for the
 * next stop, and the flag is cleared after every stop.
 */
using Telrotra.Utils.Actors;
using Telrotra.Utils.NodeCore;

using UnityEngine;

namespace Turtles {
	public class ScopedExecuteInventoryPhysicsAction : ScopedStateAction<ScopedExecuteInventoryPhysicsAction> {
		private InventoryPhysicsExecutor		inventoryPhysicsExecutor;
		private InventoryInfo					inventoryInfo;

		private bool							actorBeingDestroyed;

		public void InjectDependencies(InventoryInfo inventoryInfo, InventoryPhysicsExecutor inventoryPhysicsExecutor) {
			this.inventoryInfo = inventoryInfo;
			this.inventoryPhysicsExecutor = inventoryPhysicsExecutor;
		}

		protected override void OnScopeUpdate() {
			base.OnScopeStarted();

			if (inventoryInfo.InventoryGraphic != null) {
				inventoryPhysicsExecutor.UpdatePhysics();
			}
		}

		protected override void OnScopeStopped() {
			base.OnScopeStopped();

			if (!actorBeingDestroyed) {
				inventoryPhysicsExecutor.Reset();
			}

			actorBeingDestroyed = false;
		}

		protected override void OnScopeStoppingImmediately() {
			base.OnScopeStoppingImmediately();

			actorBeingDestroyed = true;
		}
	}
}
