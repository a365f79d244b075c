using System.Collections.Generic;
using Telrotra.Utils.NodeCore;

namespace Telrotra.Utils.NodeCore {
	/// <summary>
	/// A state in a graph, representing a single action or step, e.g. an animation or activation of another layer.
	/// </summary>
	public interface IState {

		IStateData Data { get; }
		string Name { get; }
		/// <summary>
		/// Outgoing links only; incoming links are found from other states.
		/// </summary>
		List<ILink> OutGoingLinks { get; }
		int Entrypoint { get; }
	}
}
