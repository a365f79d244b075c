/*
 * State action that moves the main mixer to a named snapshot, either when its state starts or
 * after it stops. The snapshot is found once during injection, and if it is missing, every
 * attempted transition logs an error instead. Transitions requested in the first frames are
 * deferred by a coroutine and retried later.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using Telrotra.Utils.Logging;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Audio
{
    public class TransitionToSnapshotAction : StateAction
    {
        private enum ActivationType
        {
            OnActivate,
            OnDeactivate
        }
        
        [SerializeField] private ActivationType activateOn = ActivationType.OnActivate;
        [SerializeField] private string snapshotName = default;
        [SerializeField] private float duration = 1f;

        private AudioMixerSnapshot loadedSnapshot;
        private ICoroutineService coroutineService;

        public void InjectDependencies(AudioMixerService audioMixerService, ICoroutineService coroutineService)
        {
            this.coroutineService = coroutineService;
            // With an empty name no lookup happens and loadedSnapshot stays null, so Transition
            // later logs an error.
            if (snapshotName != string.Empty)
            {
                loadedSnapshot = audioMixerService.MainMixer.FindSnapshot(snapshotName);
            }
        }

        protected override void OnStateStarting (Action onCompleteCallback)
        {
            if (activateOn == ActivationType.OnActivate)
            {
                Transition();
            }

            base.OnStateStarting(onCompleteCallback);
        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();
            if (activateOn == ActivationType.OnDeactivate)
            {
                Transition();
            }
        }

        private void Transition()
        {
            if(loadedSnapshot == null)
            {
                LogUtil.Error("[Audio]", this, "Snapshot is null: " + snapshotName);
                return;
            }

            // While frameCount is 0 or 1, the transition is handed to the coroutine service, with
            // this action as owner.
            if (Time.frameCount <= 1)
            {
                coroutineService.StartCoroutine(DelayTransition(), this);
            }
            else
            {
                loadedSnapshot.TransitionTo(duration);
            }

        }

        private IEnumerator DelayTransition()
        {
            // Yields one frame at a time until frameCount reaches 2, then calls Transition again,
            // which now takes the direct path.
            while( Time.frameCount <= 1)
            {
                yield return null;
            }
            Transition();
            yield break;

        }

    }
}
