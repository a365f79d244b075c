/*
 * Declares read access to a state machine's data: a default entrypoint state, entrypoints found by
 * string tag, a name, a flag that blocks interaction, and state lookup by identifier.
 */
using System.Collections.Generic;

namespace Telrotra.Utils.NodeCore {

	/// <summary>
	/// Data for a state machine.
	/// </summary>
	public interface IStateMachineData {
		
		IState DefaultEntrypoint { get; }
		List<string> AllEntrypoints { get; }
		List<string> FindUsedEntryPoints();

		string Name { get; }
		bool BlockInteraction { get; }

		bool HasEntrypoint(string tag);
		IState GetEntrypoint(string tag);
		/// <summary>
		/// Returns the concrete State type, not IState.
		/// </summary>
		State TryGetState(string stateDataIdentifier);
	}
}
