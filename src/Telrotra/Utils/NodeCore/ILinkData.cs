using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.NodeCore {

	/// <summary>
	/// Data for a link connecting two states in a state machine graph.
	/// </summary>
	public interface ILinkData {

		string Identifier { get; set; }

		Vector2 TangentStart { get; set; }
		Vector2 TangentEnd { get; set; }

		/// <summary>
		/// Rules decide whether the link can be taken; Mute turns the link off without removing it.
		/// </summary>
		List<RuleTemplate> Rules { get; set; }

		bool Mute { get; set; }
	}
}
