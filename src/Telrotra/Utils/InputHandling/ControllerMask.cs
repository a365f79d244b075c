/*
 * Enumerates controller selections, each pinned to an explicit integer value.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Telrotra.Utils.InputHandling {
	public enum ControllerMask {
		None          = 0,
		PrimaryHand   = 1,
		SecondaryHand = 5,
		LeftHand      = 2,
		RightHand     = 3,
		Any           = 4,
	}
}
