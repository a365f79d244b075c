/*
 * At the start of the state's starting phase, launches a coroutine and lets the base start
 * continue at once, so the state does not wait for the event. After delaySeconds the coroutine
 * resolves eventType. If the name is empty or unresolvable, it logs an error and stops; otherwise
 * it sends a new instance to the injected dispatcher and, when global is set, a second, separate
 * instance to GlobalEvents.
 */
using System;
using System.Collections;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Filter;
using Telrotra.Utils.Logging;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Reflection;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.DefaultActions
{
    public class DispatchEventAction : StateAction
    {
        [SerializeField]
        [TypeFilter(typeof(IEvent))]
        private string eventType;
        [SerializeField]
        float delaySeconds;
        [SerializeField]
        bool global;
        private IEventDispatcher communicationChannel;
        CoroutineService coroutineService;
        GlobalEvents globalEvents;

        public void InjectDependencies(IEventDispatcher communicationChannel, CoroutineService coroutineService, GlobalEvents globalEvents)
        {
            this.communicationChannel = communicationChannel;
            this.coroutineService = coroutineService;
            this.globalEvents = globalEvents;
        }

        protected override void OnStateStarting(Action onCompleteCallback)
        {
            this.coroutineService.StartCoroutine(this.DelayedDispatchEvent(), this);
            base.OnStateStarting(onCompleteCallback);
		}

		IEnumerator DelayedDispatchEvent()
		{
			// WaitForSeconds runs on scaled time, so a time scale of zero holds back the dispatch.
			yield return new WaitForSeconds(this.delaySeconds);

			if (string.IsNullOrEmpty(this.eventType) == true)
			{
				LogUtil.Error("[System]", this, "Could not resolve null event type, not dispatching event.");
				yield break;
			}

			Type type = this.eventType.LoadType();

			if (type == null)
			{
				LogUtil.Error("[System]", this, "Could not find event type with name " + this.eventType + ", not dispatching event.");
				yield break;
			}

			this.communicationChannel.Invoke((IEvent)Activator.CreateInstance(type));

			if (this.global == true)
			{
				this.globalEvents.Invoke(type, (IEvent)Reflect.Instantiate(this.eventType.LoadType().FullName));
			}
		}
	}
}
