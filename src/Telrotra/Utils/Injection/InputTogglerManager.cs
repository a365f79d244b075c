namespace Telrotra.Utils.Injection {
	using System.Collections.Generic;

	/// <summary>
	/// Coordinates the InputTogglerModules of one layer stack: the module a layer's interface
	/// injector holds and the clones of it made for the layers pushed on top. A module joins the
	/// stack when it is first used and leaves it when it is disposed, as its layer closes. A
	/// module whose layer blocks interaction keeps the togglers of every module under it disabled
	/// until it leaves; when the last layer pushed onto a layer closes, that layer gets back the
	/// input the push took from it.
	/// </summary>
	public class InputTogglerManager {

		// The modules of the open layers, bottom first.
		private readonly List<InputTogglerModule> modules = new List<InputTogglerModule>();

		internal void Open(InputTogglerModule module) {
			if (modules.Contains(module)) {
				return;
			}
			modules.Add(module);
			if (module.Source != null) {
				module.Source.OnPushedLayerOpened(module);
			}
			Refresh();
		}

		internal void Close(InputTogglerModule module) {
			if (!modules.Remove(module)) {
				return;
			}
			InputTogglerModule source = module.Source;
			if (source != null && modules.Contains(source) && !modules.Exists(m => m.Source == source)) {
				source.OnLastPushedLayerClosed();
			}
			Refresh();
		}

		internal bool IsOpen(InputTogglerModule module) {
			return modules.Contains(module);
		}

		/// <summary>
		/// Gives each open module the input its layer asks for, unless a module above it blocks
		/// interaction.
		/// </summary>
		internal void Refresh() {
			InputTogglerModule[] stack = modules.ToArray();
			bool blocked = false;
			for (int i = stack.Length - 1; i >= 0; i--) {
				stack[i].Apply(stack[i].InputRequested && !blocked);
				blocked |= stack[i].BlockInteraction;
			}
		}
	}
}
