/*
 * Spawns the inventory graphic through the injected InventoryInfo when its state starts.
 */
using Telrotra.Utils.Actors;
using Telrotra.Utils.NodeCore;

namespace Turtles {
	public class SpawnInventoryGraphicAction : StateAction {
		private InventoryInfo				inventory;

		public void InjectDependencies(InventoryInfo info) {
			inventory = info;
		}

		protected override void OnStateStarted() {
			inventory.SpawnGraphic();
		}
	}
}
