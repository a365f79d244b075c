/*
 * A state action that asks the global UnloadUnusedAssetsService to unload unused assets after the
 * serialized delay each time its state starts.
 */
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Optimisation
{
	public class UnloadUnusedAssetsAction : StateAction
	{
		[SerializeField]
		private float delay = 0.25f;
		
		protected override void OnStateStarted()
		{
			base.OnStateStarted();
			GlobalServiceLocator.Instance.Get<UnloadUnusedAssetsService>(null, true, true).Unload(delay);
		}
	}
}
