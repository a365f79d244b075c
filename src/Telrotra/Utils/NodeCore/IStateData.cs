/*
 * Declares the editable data for one graph state: a name, an identifier, an integer entrypoint, a
 * 2D position and its list of action templates, all read-write.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.NodeCore {
	/// <summary>
	/// Data for a state.
	/// </summary>
	public interface IStateData {
		string Name { get; set; }
		string Identifier { get; set; }
		int Entrypoint { get; set; }
		Vector2 Position { get; set; }
		List<StateActionTemplate> Actions { get; set; }
	}
}
