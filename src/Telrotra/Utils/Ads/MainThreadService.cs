using System;
using System.Collections.Generic;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Ads
{
	/// <summary>
	/// Runs actions handed in from any thread (an ad network's callbacks, for example) on the main thread, in the
	/// order they were handed in, at the next Update of the callback service.
	/// </summary>
	public class MainThreadService : IService, IDisposable
	{
		private readonly object queueLock = new object();
		private readonly Queue<Action> queuedActions = new Queue<Action>();
		private UnityCallbackService callbackService;

		public MainThreadService(UnityCallbackService callbackService)
		{
			this.callbackService = callbackService;
			callbackService.UpdateEvent += PerformQueuedActions;
		}

		public void PerformOnMainThread(Action action)
		{
			lock (queueLock)
			{
				queuedActions.Enqueue(action);
			}
		}

		/// <summary>
		/// Only the actions queued before this Update run now; those they queue run at the next one.
		/// </summary>
		private void PerformQueuedActions()
		{
			Action[] actions;
			lock (queueLock)
			{
				if (queuedActions.Count == 0)
				{
					return;
				}
				actions = queuedActions.ToArray();
				queuedActions.Clear();
			}

			// One that throws is logged and the others still run.
			foreach (Action action in actions)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		public void Dispose()
		{
			if (callbackService == null)
			{
				return;
			}
			callbackService.UpdateEvent -= PerformQueuedActions;
			callbackService = null;
		}
	}
}
