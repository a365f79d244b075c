/*
 * Runs one TweenJob at a time on this GameObject and fires timed callbacks as the job's remaining
 * time passes each callback's timestamp. DoTween looks up curve settings by tag. Starting a new
 * job force-completes any running one first. Update advances the job, fires the callbacks crossed
 * during the frame, and clears both the job and the callbacks once it finishes.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    [DisallowMultipleComponent]
    public class TweenBehaviour : MonoBehaviour
    {
        public float TotalTweenDuration
        {
            get
            {
                // Reports -1 until a DoTween call has resolved tween info.
                return tweenInfo == null ? -1 : tweenInfo.Duration;
            }
        }

        private TweenJob tweenJob;
        private TweenCurveInformation tweenInfo;
        private float PreviousTimeStamp = 0;
        private List<TweenCallback> callbacks = new List<TweenCallback>();

        private void SartTweenJob(TweenJob job)
        {
            if (tweenJob != null)
            {
                // The old job is completed gracefully: it snaps to its end pose and runs its
                // pending callbacks and completion action.
                ForceComplete();
            }
            PreviousTimeStamp = 0;
            tweenJob = job;
        }

        public void Awake()
        {
            callbacks = new List<TweenCallback>();
        }

        public void DoTween(Transform A, Transform B, string curveTag, UnityEngine.Object context = null, Action callback = null, Vector3? targetScale = null, bool alsoTweenRotation = false)
        {
            // curveTag must match an entry in the TweenInfoLibrary; otherwise Resolve returns null
            // and the next line throws.
            tweenInfo = GlobalServiceLocator.Instance.Get<TweenInfoLibrary>().Resolve(curveTag);
            TweenJob tweenJob = new TweenJob(A, B, transform, tweenInfo.HeightCurve, tweenInfo.HeightModifier, tweenInfo.MotionCurve, tweenInfo.Duration, tweenInfo.ScaleCurve, context,alsoTweenRotation,callback, targetScale);
            SartTweenJob(tweenJob);
        }

        public void ForceComplete(bool gracefully = true)
        {
            if (tweenJob == null) { return; }

            if (gracefully && !tweenJob.IsDone)
            {
                float remainingTime = tweenJob.RemaingTime;
                tweenJob.Complete();
                CallAllCallbacksBetween(0, remainingTime);
            }
            tweenJob = null;
        }

        private void CallAllCallbacksBetween(float timeStampA, float timeStampB)
        {
            for (int i = 0; i < callbacks.Count; ++i)
            {
                float curTimestamp = callbacks[i].TimeStamp;
                // A callback fires when its remaining-time timestamp falls in [timeStampA,
                // timeStampB). Example: remaining time drops from 0.3 to 0.1 in one frame, so a
                // callback at 0.2 fires. A callback at 0 fires on the frame the remaining time
                // reaches 0.
                if (curTimestamp >= timeStampA && curTimestamp < timeStampB)
                {
                    callbacks[i].Invoke();
                }
            }
        }

        public void AddCallback(TweenCallback callback)
        {
            callbacks.Add(callback);
        }

        public void Update()
        {
            if (tweenJob != null)
            {
                PreviousTimeStamp = tweenJob.RemaingTime;
                tweenJob.UpdateTween();
                CallAllCallbacksBetween(tweenJob.RemaingTime, PreviousTimeStamp);
                if (tweenJob.IsDone)
                {
                    tweenJob = null;
                    callbacks.Clear();
                }
            }
        }
    }
}
