/*
 * Actor is a scene entity that owns the executor and info components handed to Initialize, finds
 * them by type, and can swap its animator controller through a blend coroutine. Initialize must
 * run before GetExecutor, GetInfo or Dispose, because those walk the lists it stores and would
 * throw on null lists. Destruction calls Dispose, and a flag makes disposal run only once.
 */
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Animations;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.AI;

namespace Telrotra.Utils.Actors
{
	public class Actor : MonoBehaviourEntity
	{
		List<Executor> executors;
		List<Info> infos;

        AnimatorWrapper animatorWrapper;
        public string ActorType { get; private set; }

        bool hasBeenDisposed;

        public void Initialize(string actorType, List<Executor> executors, List<Info> infos, AnimatorWrapper animatorWrapper)
        {
            ActorType = actorType;
			this.executors = executors;
			this.infos = infos;
            this.animatorWrapper = animatorWrapper;
        }

		/// <summary>
		/// Runs two passes: an exact runtime-type match wins over any subclass, even one earlier in
		/// the list. Only after that does the first assignable instance count. Returns null if
		/// nothing matches.
		/// </summary>
		public T GetExecutor<T>() where T : Executor
		{
			System.Type type = typeof(T);
			foreach (var executor in executors)
			{
				if (executor.GetType() == type)
				{
					return (T)executor;
				}
			}

			foreach (var executor in executors)
			{
				if (executor is T)
				{
					return (T)executor;
				}
			}

			return null;
		}

		/// <summary>
		/// Uses the same two-pass rule as GetExecutor: an exact type match first, then the first
		/// assignable info, else null.
		/// </summary>
		public T GetInfo<T>() where T : Info
		{
			System.Type type = typeof(T);
			foreach (var info in infos)
			{
				if (info.GetType() == type)
				{
					return (T)info;
				}
			}

			foreach (var info in infos)
			{
				if (info is T)
				{
					return (T)info;
				}
			}

			return null;
		}

        public void HotSwapController(RuntimeAnimatorController newController, float blendTime = 0.3f)
        {
            // Passes a one-element layers array whose only entry is 0, so the blend gets layer
            // index 0.
            StartCoroutine(HotSwapActorRoutine(newController, blendTime, new int[1]));
        }

        public YieldInstruction HotSwapController(RuntimeAnimatorController newController, float blendTime, int[] layers, RuntimeAnimatorController overrideControllerBlenderSource = null)
        {
            return StartCoroutine(HotSwapActorRoutine(newController, blendTime, layers, overrideControllerBlenderSource));
        }

        IEnumerator HotSwapActorRoutine(RuntimeAnimatorController newController, float blendTime, int[] layers, RuntimeAnimatorController overrideControllerBlenderSource = null)
        {
            // The blender service is resolved before the one-frame wait.
            var blenderService = GlobalServiceLocator.Instance.Get<AnimatorControllerBlenderService>();

            // skip this frame before blending.
            yield return null;

            // Yields whatever the blend call returns, so the caller's coroutine handle completes
            // only after the blend.
            yield return blenderService.BlendAnimationControllers(animatorWrapper, newController, blendTime, layers, overrideControllerBlenderSource);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Dispose();
        }

	    public override void Dispose()
	    {
		    if (hasBeenDisposed)
		    {
			    return;
		    }

		    // The flag is set before any disposal work, so a Dispose reached again from base or
		    // component code returns at once.
		    hasBeenDisposed = true;
		    base.Dispose();

			foreach (var info in infos)
			{
				(info as System.IDisposable)?.Dispose();
			}
			foreach (var executor in executors)
			{
				(executor as System.IDisposable)?.Dispose();
			}
	    }
	}
}
