/*
 * Clip asset that lists named animator parameters by kind: bools, triggers, floats and ints, each
 * entry with a key and, except triggers, a value. CreatePlayable creates a
 * TimelineAnimatorControllerBehaviour and hands it all four lists. The behaviour writes them to
 * the bound Animator when the clip starts.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using Telrotra.Utils.Services;
using System.Collections.Generic;
using Telrotra.Utils.Timeline;

namespace Telrotra.Utils.Timeline
{
    [Serializable]
    public class TimelineAnimatorControllerAsset : PlayableAsset
    {
        [Serializable]
        public class AnimatorControllerBoolParameter
        {
            public string Key;
            public bool Value;
        }

        [Serializable]
        public class AnimatorControllerTriggerParameter
        {
            public string Key;
            // No value. Triggers are fire-and-forget values.
        }

        [Serializable]
        public class AnimatorControllerFloatParameter
        {
            public string Key;
            public float Value;
        }

        [Serializable]
        public class AnimatorControllerIntParameter
        {
            public string Key;
            public int Value;
        }

        /// <summary>
        /// These public lists are serialized and edited in the inspector. A list may repeat a key;
        /// entries are applied in list order, so a later entry overrides an earlier one of the same
        /// kind.
        /// </summary>
        public List<AnimatorControllerBoolParameter> BoolParameters;
        public List<AnimatorControllerTriggerParameter> TriggerParameters;
        public List<AnimatorControllerFloatParameter> FloatParameters;
        public List<AnimatorControllerIntParameter> IntParameters;

        public override UnityEngine.Playables.Playable CreatePlayable(UnityEngine.Playables.PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<TimelineAnimatorControllerBehaviour>.Create(graph);
            // The list objects are passed by reference, so the behaviour shares them with this
            // asset.
            playable.GetBehaviour().Initialize(BoolParameters, TriggerParameters, FloatParameters, IntParameters);
            return playable;
        }
    }

}
