/*
 * State action that pauses the Unity editor when its state starts.
 */
using UnityEngine;

namespace Telrotra.Utils.NodeCore
{
	public class BreakInNodeAction : StateAction
	{
		protected override void OnStateStarted()
		{
			Debug.Break();
		}
	}
}
