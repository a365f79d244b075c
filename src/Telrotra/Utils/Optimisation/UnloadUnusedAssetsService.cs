/*
 * Unloads unused Unity resources inside a coroutine run by the injected coroutine service, after
 * an optional wait in seconds.
 */
using System.Collections;
using Telrotra.Utils.Misc;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Optimisation
{
	public class UnloadUnusedAssetsService : IService
	{
		private ICoroutineService coroutineService;
		
		public UnloadUnusedAssetsService(ICoroutineService coroutineService)
		{
			this.coroutineService = coroutineService;
		}

		public void Unload(float secondsToWait)
		{
			UnloadRoutine(secondsToWait);
		}

		public YieldInstruction UnloadRoutine(float secondsToWait)
		{
			// The service is passed as the coroutine's owner, and the coroutine is named from the
			// class name, e.g. "UnloadUnusedAssetsService.Unload".
			return coroutineService.StartCoroutine(Unload(secondsToWait, this), this, GetType().Name + ".Unload");
		}

		private IEnumerator Unload(float secondsToWait, object context)
		{
			// A zero or negative delay skips the wait, so unloading happens with no pause.
			if (secondsToWait > 0)
			{
				yield return new WaitForSeconds(secondsToWait);
			}
			Resources.UnloadUnusedAssets();
		}
	}
}
