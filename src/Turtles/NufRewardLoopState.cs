/*
 * Reward loop NUF state that can start only after the hangout customization state has completed,
 * and is never set startable directly. During play, Start runs a coroutine that waits until the
 * hangout-idle or reward-loop tag is registered, then listens for NextEvent. The first NextEvent
 * completes the state, and completion stops it, which removes the subscription.
 */
using System.Collections;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Data;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using UnityEngine;

using Telrotra.Utils.Events;

namespace Turtles
{
    public class NufRewardLoopState : NUFBaseState
    {
        GlobalServiceLocator serviceLocator;
        CoroutineService coroutineService;
        NufResourceService nufResourceService;
        GlobalEvents globalEvents;

        public override string StateType { get { return "REWARD_LOOP_STATE"; } }

        public override bool CanStart { get { return base.CanStart && nufService.GetState("HANGOUT_CUSTOMIZATION_STATE").HasBeenCompleted; } }
        public override bool CanSetStartable { get { return false; } }

        public NufRewardLoopState(LocalDataManager localDataManager, NUFScopedService nufService) : base(localDataManager, nufService)
        {
        }

        public override void Start()
        {
            base.Start();

            if (!Application.isPlaying)
                return;

            serviceLocator = GlobalServiceLocator.Instance;
            coroutineService = serviceLocator.Get<CoroutineService>();
            nufResourceService = serviceLocator.Get<NufResourceService>();
            globalEvents = serviceLocator.Get<GlobalEvents>();

            // The coroutine is started through the coroutine service with this state as its owner.
            coroutineService.StartCoroutine(DelayedStart(), this, "");

        }

        IEnumerator DelayedStart()
        {
            // Loops once per frame while neither tag is registered; either tag ends the wait.
            while (!nufResourceService.ContainsTag(NufTags.IN_HANGOUT_IDLE) && !nufResourceService.ContainsTag(NufTags.IN_REWARD_LOOP))
                yield return null;
            globalEvents.Subscribe<NextEvent>(OnNextEvent);
        }

        public override void Stop()
        {
            base.Stop();

            if (!Application.isPlaying)
                return;
            globalEvents.Unsubscribe<NextEvent>(OnNextEvent);
        }

        public override void ResetCompletion()
        {
            base.ResetCompletion();
        }

        public override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Completing also stops the state, so the NextEvent handler is removed after the first
        /// event.
        /// </summary>
        public override void ForceCompletion()
        {
            base.ForceCompletion();
            Stop();
        }

        private void OnNextEvent(NextEvent e)
        {
            ForceCompletion();
        }
    }
}
