/*
 * Applies the parameter lists of a TimelineAnimatorControllerAsset clip to the Animator bound to
 * the track, once each time the clip starts. Initialize stores the four lists. OnBehaviourPlay
 * raises a flag, but only in play mode. The next ProcessFrame clears the flag and writes bools,
 * then triggers, then floats, then ints. The work happens in ProcessFrame because the bound
 * Animator is only available there, as playerData.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using Telrotra.Utils.Services;
using System.Collections.Generic;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Timeline;

namespace Telrotra.Utils.Timeline
{
    [Serializable]
    public class TimelineAnimatorControllerBehaviour : PlayableBehaviour
    {
        /// <summary>
        /// Raised by OnBehaviourPlay and cleared by the first ProcessFrame after it, so the
        /// parameters are applied once per clip start rather than on every frame.
        /// </summary>
        private bool shouldStart;

        private List<TimelineAnimatorControllerAsset.AnimatorControllerBoolParameter> boolParameters;
        private List<TimelineAnimatorControllerAsset.AnimatorControllerTriggerParameter> triggerParameters;
        private List<TimelineAnimatorControllerAsset.AnimatorControllerFloatParameter> floatParameters;
        private List<TimelineAnimatorControllerAsset.AnimatorControllerIntParameter> intParameters;

        public void Initialize(List<TimelineAnimatorControllerAsset.AnimatorControllerBoolParameter> boolParameters, List<TimelineAnimatorControllerAsset.AnimatorControllerTriggerParameter> triggerParameters, List<TimelineAnimatorControllerAsset.AnimatorControllerFloatParameter> floatParameters, List<TimelineAnimatorControllerAsset.AnimatorControllerIntParameter> intParameters)
        {
            this.boolParameters = boolParameters;
            this.triggerParameters = triggerParameters;
            this.floatParameters = floatParameters;
            this.intParameters = intParameters;
        }

        public override void ProcessFrame(Playable playable, FrameData info, System.Object playerData)
        {
            var animController = playerData as Animator;
            base.ProcessFrame(playable, info, playerData);
            if (shouldStart)
            {
                // Cleared before the Animator check, so a missing binding logs one error per clip
                // start instead of one on every frame.
                shouldStart = false;
                if (animController == null)
                {
                    LogUtil.Error(LogUtil.SYSTEM, this, "Animator not assigned.");
                    return;
                }
               
                // All four lists must be non-null by this point; an empty list sets nothing. For
                // example, a bool key listed with true and then false ends as false.
                foreach (var param in boolParameters)
                {
                    animController.SetBool(param.Key, param.Value);
                }
                foreach (var param in triggerParameters)
                {
                    animController.SetTrigger(param.Key);
                }
                foreach (var param in floatParameters)
                {
                    animController.SetFloat(param.Key, param.Value);
                }
                foreach (var param in intParameters)
                {
                    animController.SetInteger(param.Key, param.Value);
                }
            }
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // Outside play mode the flag is never raised, so the Animator is not changed while the
            // timeline is previewed in the editor.
            if (!Application.isPlaying)
            {
                return;
            }
            shouldStart = true;
        }
    }

}
