/*
 * Moves a transform from one anchor to another over a fixed time, shaped by curves. A motion curve
 * maps normalized time to progress, a height curve lifts both endpoints along their up axes, and a
 * scale curve blends the scale toward a target. The anchors are read on every step, so a moving
 * destination is followed. UpdateTween advances by scaled frame time and runs the completion
 * action once normalized time reaches exactly 1. Complete jumps to the end pose and runs that
 * action directly.
 */
using System;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class TweenJob
    {
        /// <summary>
        /// Clamp01 in UpdateTween lets the time land exactly on 1, so this equality is reached.
        /// </summary>
        public bool IsDone { get { return tweenTime == 1; } }
        public float NormalizedTweenTime { get { return tweenTime; } }
        public float TotalDuration { get { return totalDuration; } }

        /// <summary>
        /// Seconds left: with tweenTime at 0.25 and totalDuration at 2 this gives 1.5.
        /// </summary>
        public float RemaingTime { get { return (1f - tweenTime) * totalDuration; } }

        private Transform a;
        private Transform b;
        private Transform targetObject;
        private float tweenTime;
        private float totalDuration;
        private Action onCompleted;
        private UnityEngine.Object context;
        AnimationCurve heightCurve;
        AnimationCurve motionCurve;
        Vector3 targetScale = Vector3.one;
        Vector3 beginScale = Vector3.one;
        AnimationCurve scaleCurve;
        bool alsoTweenRotation;

        float heightModifier;

        float MotionMultiplier;

        public TweenJob(Transform a, Transform b, Transform targetObject, AnimationCurve heightCurve, float heightModifier, AnimationCurve motionCurve, float totalDuration, AnimationCurve scalecurve, UnityEngine.Object context, bool alsoTweenRotation , Action callBack = null, Vector3? targetScale = null)
        {
            this.a = a;
            this.b = b;
            this.targetObject = targetObject;
            this.heightCurve = heightCurve;
            this.motionCurve = motionCurve;
            this.heightModifier = heightModifier;
            this.totalDuration = totalDuration;
            this.onCompleted = callBack;
            this.context = context;
            this.beginScale = Vector3.one;
            this.targetScale = targetScale ?? Vector3.one;
            this.scaleCurve = scalecurve;
            this.alsoTweenRotation = alsoTweenRotation;
        }

        public bool UpdateTween()
        {
            // Runs before the division below, so a zero or negative duration throws instead of
            // being divided by. A destroyed anchor or target also counts as null through Unity's
            // equality.
            SecurityCheck();
            tweenTime += Time.deltaTime / totalDuration;
            tweenTime = Mathf.Clamp01(tweenTime);
            Tween(tweenTime);
            if (IsDone)
            {
                OnDone();
                return true;
            }

            return false;
        }

        private void SecurityCheck()
        {
            if (totalDuration <= 0)
            {
                throw new System.ArgumentException("Duration can't be 0 or negative!");
            }
            if (a == null || b == null || targetObject == null)
            {
                throw new System.ArgumentNullException("One of the necessary components has been destroyed.");
            }
        }

        private void Tween(float time)
        {
            float MotionTime = motionCurve.Evaluate(time);
            // Example: heightCurve gives 0.5 and heightModifier is 2, so both endpoints are raised
            // 1 unit along their own up vectors.
            float heightTime = heightCurve.Evaluate(MotionTime) * heightModifier;
            // The scale curve is inverted: where it evaluates to 1 the scale is beginScale, which
            // is always Vector3.one, and where it evaluates to 0 the scale is targetScale. At 0.25
            // the scale is three quarters of the way to the target.
            Vector3 tempScale = Vector3.Lerp(beginScale, targetScale, 1 - scaleCurve.Evaluate(MotionTime));
            Vector3 fromPos = a.position + a.up * heightTime;
            Vector3 toPos = b.position + b.up * heightTime;
            targetObject.position = Vector3.Lerp(fromPos, toPos, MotionTime);
            if(alsoTweenRotation)
            targetObject.rotation = Quaternion.Lerp(a.rotation,b.rotation,MotionTime);
            targetObject.localScale = tempScale;
        }

        public void OnDone()
        {
            if (onCompleted != null)
            {
                onCompleted();
            }
        }

        public bool IsFromContext(UnityEngine.Object context)
        {
            return this.context == context;
        }

        public void Complete()
        {
            Tween(1f);
            OnDone();
        }
    }
}
