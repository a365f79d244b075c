/*
 * A rule that becomes valid once a random delay between minDelay and maxDelay has passed since
 * activation. The delay is measured either against scaled or unscaled game time, or, with
 * OnlyCountForegroundTime, as a countdown reduced by Time.deltaTime on each update event.
 * InjectDependencies must run before OnActivate, which subscribes to the callback service.
 */
using UnityEngine;

using Telrotra.Utils.NodeCore;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.DefaultRules
{
	public class DelayRule : Rule
	{
		[SerializeField] float minDelay;
		[SerializeField] float maxDelay;
		[SerializeField] bool useUnscaledTime;
		[SerializeField] bool OnlyCountForegroundTime = false;
		private UnityCallbackService unityCallbackService;
		
		private float validTime = 0.0f;


		public void InjectDependencies(UnityCallbackService unityCallbackService)
		{
			this.unityCallbackService = unityCallbackService;
		}
		/// <summary>
		/// The countdown mode is valid at or below zero; otherwise the rule is valid once the clock
		/// reaches the stored deadline, e.g. activating at 10 s with a 3 s roll gives 13 s.
		/// </summary>
		public override bool Valid => OnlyCountForegroundTime ? (validTime <= 0.0f) : (useUnscaledTime ? Time.unscaledTime : Time.time) >= validTime;

		public override string DisplayName => $"Delay [{minDelay}-{maxDelay}]";

		public override void OnActivate()
		{
			base.OnActivate();
			unityCallbackService.UpdateEvent += Update;
			if(OnlyCountForegroundTime)
			{
				validTime = Random.Range(minDelay, maxDelay);
			}
			else
			{
			    validTime = (useUnscaledTime ? Time.unscaledTime : Time.time) + Random.Range(minDelay, maxDelay);
            }
        }

		public override void OnDeactivate()
		{
			base.OnDeactivate();
			unityCallbackService.UpdateEvent -= Update;
		}

		private void Update()
		{
			if(OnlyCountForegroundTime)
				validTime -= Time.deltaTime;
        }
	}
}
