/*
 * An inert AR session service: every status flag reports false, SetActive and Reset do nothing,
 * and the constructor ignores both services.
 */
using System;

using Telrotra.Utils.Extensions;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.XR
{
	public class ARSessionService : Services.IService
	{
		private const float MAX_AR_INITIALIZATION_TIME = 5.0f;
		private const float MONITOR_INTERVAL = 1.5f;

		public bool Supported => false;
		public bool NeedsInstall => false;
		public bool Available => false;

		public bool TrackingInitializing => false;
		public bool Tracking => false;

		public bool Active => false;

		/// <summary>
		/// Each event starts with an empty handler, so it can be invoked without a null check even
		/// when nothing has subscribed.
		/// </summary>
		public event Action TrackingInitializationFailedEvent = ()=> { };
		public event Action TrackingInitializationSucceededEvent = () => { };
		public event Action TrackingBecameAvailableEvent = ()=> { };
		public event Action TrackingDisabledEvent = ()=> { };


		public ARSessionService(ICoroutineService coroutineService, ICallbackService callbackService)
		{
		}

		public void SetActive(bool active, bool reset=false)
		{
		}

		public void Reset()
		{
		}
	}
}
