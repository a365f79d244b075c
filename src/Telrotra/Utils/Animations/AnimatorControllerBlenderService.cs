using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Services;
using Telrotra.Utils.TimeKeeping;
using UnityEngine;

namespace Telrotra.Utils.Animations
{
    /// <summary>
    /// Animation controllerblender service. Uses an animation controller source specified in the controllerSource variable
    /// Used to blend between two animator controllers
    /// </summary>
    public class AnimatorControllerBlenderService : IService
    {
        /// <summary>
        /// The maximum layer count that can be set
        /// </summary>
        private const int MAX_LAYER_COUNT = 3;

        /// <summary>
        /// The controller blender resource, this is the animation controller we use to blend between two animations
        /// </summary>
        private RuntimeAnimatorController controllerBlenderSource;
        /// <summary>
        /// The coroutine service.
        /// </summary>
        private ICoroutineService coroutineService;

        /// <summary>
        /// The blender source controller must have clip slots in pairs, one pair per blended layer.
        /// </summary>
        public AnimatorControllerBlenderService(RuntimeAnimatorController controllerBlenderSource, ICoroutineService coroutineService)
        {
            this.controllerBlenderSource = controllerBlenderSource;
            this.coroutineService = coroutineService;
        }

        /// <summary>
        /// Blends from the current animation controller in the input animator and goes to the targetController
        /// </summary>
        /// <param name="animatorWrapper">Animator.</param>
        /// <param name="targetAnimatorController">Target animator controller.</param>
        /// <param name="blendTime">Blend time.</param>
        public YieldInstruction BlendAnimationControllers(AnimatorWrapper animatorWrapper, RuntimeAnimatorController targetAnimatorController, float blendTime)
        {
            // new int[1] holds a single 0, so only the base layer is blended.
            return BlendAnimationControllers(animatorWrapper, targetAnimatorController, blendTime, new int[1]);
        }

        /// <summary>
        /// Blends from the current animation controller in the input animator and goes to the targetController
        /// </summary>
        /// <param name="animatorWrapper">Animator.</param>
        /// <param name="targetAnimatorController">Target animator controller.</param>
        /// <param name="blendTime">Blend time.</param>
        /// <param name="layerIndicesToBlend">The input layer indices we will blend, a layer is added if it actually has animations playing on it</param>
        public YieldInstruction BlendAnimationControllers(AnimatorWrapper animatorWrapper, RuntimeAnimatorController targetAnimatorController, float blendTime, int[] layerIndicesToBlend, RuntimeAnimatorController overrideControllerBlenderSource = null)
        {
            // The layers we actually want to blend between, not all layers also have animations playing
            List<int> actualBlendingLayers = new List<int>();
            // Layer data, first key is the layer, the key value pairs are the weights of current animation source and target animation controller
            Dictionary<int, KeyValuePair<float, float>> layerWeights = new Dictionary<int, KeyValuePair<float, float>>();
            // With null indices no override controller is built. The timer still runs, "delta"
            // still advances, and the swap to the target still happens at the end.
            if (layerIndicesToBlend != null)
            {
                // Destination collection, clips on the target
                List<AnimatorClipInfo[]> destinationClips;
                // Current animation clips in the source animator
                List<AnimatorClipInfo[]> currentClips;
                // Old states in the animation controller
                List<AnimatorStateInfo> oldStates;
                InitaliseCollections(animatorWrapper, targetAnimatorController, layerIndicesToBlend, ref actualBlendingLayers, ref layerWeights, out destinationClips, out currentClips, out oldStates);

                // Count the amount of layers we will blend, clamp it to the maximum layer count
                int actualBlendingLayerCount = actualBlendingLayers.Count;
                // At most three layers get clip overrides and restored states. Every valid layer
                // in layerWeights still has its weight blended.
                int max = Mathf.Clamp(actualBlendingLayerCount, 0, MAX_LAYER_COUNT);


                // Add outputs from the animation clips and give the target it's animation overrides for later.
                AnimatorOverrideController outputController = new AnimatorOverrideController();
                // An override source, when given, replaces the default for this call only.
                var controllerSource = controllerBlenderSource;
                if( overrideControllerBlenderSource != null )
                {
                    controllerSource = overrideControllerBlenderSource;
                }
                outputController.runtimeAnimatorController = controllerSource;
                for (int i = 0; i < max; i++)
                {
                    // The source clips go in pairs by position in the blended list: slot 2i
                    // receives the target clip and slot 2i+1 the current clip. For example, i = 1
                    // uses slots 2 and 3, so the source needs at least 2 × max clips.
                    int layer = i * 2;
                    // Only the first clip of each layer is used. A layer with no clip keeps the
                    // source's own clip in that slot.
                    if (destinationClips[i].Length > 0)
                    {
                         outputController[controllerSource.animationClips[layer].name] = destinationClips[i][0].clip;
                    }

                    if (currentClips[i].Length > 0)
                    {
                        outputController[controllerSource.animationClips[layer + 1].name] = currentClips[i][0].clip;
                    }
                }

                // Set all the values of time and speed on the target animation controller so that it will be the same in the source controller after the blend
                if (animatorWrapper.IsValid)
                {
                    // Changing the controller restarts its states. Replaying at the saved
                    // normalized time keeps playback position across the swap.
                    animatorWrapper.RuntimeAnimatorController = outputController;
                    for (int i = 0; i < max; i++)
                    {
                        animatorWrapper.Play(animatorWrapper.GetCurrentAnimatorStateHash(i), i, oldStates[i].normalizedTime);
                    }
                }
            }

            // The coroutine runs under the animatorWrapper context, and the returned instruction
            // lets callers wait for the blend.
            return coroutineService.StartCoroutine(Blending(animatorWrapper, targetAnimatorController, blendTime, actualBlendingLayers, layerWeights), animatorWrapper, "AnimationControllerBlenderService");
        }

        /// <summary>
        /// Initalises the collections needed in our Blend routine and return contexts
        /// </summary>
        /// <param name="animatorWrapper">Animator.</param>
        /// <param name="targetAnimationController">Target animation controller.</param>
        /// <param name="layerIndicesToBlend">Layer indices to blend.</param>
        /// <param name="actualBlendingLayers">Actual blending layers.</param>
        /// <param name="layerWeights">Layer weights.</param>
        /// <param name="destinationClips">Destination clips.</param>
        /// <param name="currentClips">Current clips.</param>
        /// <param name="oldStates">Old states.</param>
        private void InitaliseCollections(AnimatorWrapper animatorWrapper, RuntimeAnimatorController targetAnimationController, int[] layerIndicesToBlend, ref List<int> actualBlendingLayers, ref Dictionary<int, KeyValuePair<float, float>> layerWeights, out List<AnimatorClipInfo[]> destinationClips, out List<AnimatorClipInfo[]> currentClips, out List<AnimatorStateInfo> oldStates)
        {
            // Create our dummy animator, add the target animation controller and start fetching data.
            GameObject dummy = new GameObject();
            // A temporary Animator on the target controller exposes the target's current clips and
            // default layer weights without touching the real animator.
            Animator dummyAnimator = dummy.AddComponent<Animator>();
            dummyAnimator.runtimeAnimatorController = targetAnimationController;

            destinationClips = new List<AnimatorClipInfo[]>();
            currentClips = new List<AnimatorClipInfo[]>();
            oldStates = new List<AnimatorStateInfo>();

            // Each index must appear only once, since layerWeights.Add throws on a duplicate key.
            foreach (var layer in layerIndicesToBlend)
            {
                // If the wrapper is valid, our dummy animator is valid and the number of layers in our source and target animators is bigger than the input layer, add
                if (animatorWrapper.IsValid && dummyAnimator != null && animatorWrapper.LayerCount - 1 >= layer && dummyAnimator.layerCount - 1 >= layer)
                {
                    actualBlendingLayers.Add(layer);
                    destinationClips.Add(dummyAnimator.GetCurrentAnimatorClipInfo(layer));
                    currentClips.Add(animatorWrapper.GetCurrentAnimatorClipInfo(layer));
                    oldStates.Add(animatorWrapper.GetCurrentAnimatorStateInfo(layer));
                    // Key is the current weight on the real animator and Value is the target's
                    // default. Blending lerps from Key to Value.
                    layerWeights.Add(layer, new KeyValuePair<float, float>(animatorWrapper.GetLayerWeight(layer), dummyAnimator.GetLayerWeight(layer)));
                }
            }

            // Delete the dummy, we have all the data we need
            Object.Destroy(dummy);
        }


        /// <summary>
        /// The actual coroutine we use to blend
        /// </summary>
        /// <param name="animatorWrapper">Animator.</param>
        /// <param name="targetAnimationController">Target animation controller.</param>
        /// <param name="blendTime">Blend time.</param>
        /// <param name="actualBlendingLayers">Actual blending layers.</param>
        /// <param name="layerWeights">Layer weights.</param>
        private IEnumerator Blending(AnimatorWrapper animatorWrapper, RuntimeAnimatorController targetAnimationController, float blendTime, List<int> actualBlendingLayers, Dictionary<int, KeyValuePair<float, float>> layerWeights)
        {
            List<AnimatorStateInfo> oldStates = new List<AnimatorStateInfo>();
            if (actualBlendingLayers != null)
            {
                // The count is at least 1, so layer 0's state is recorded even when no layer is
                // blended.
                int max = Mathf.Clamp(actualBlendingLayers.Count, 1, MAX_LAYER_COUNT);
                Timer t = new Timer(blendTime);
                while (t)
                {
                    if (animatorWrapper.IsValid)
                    {
                        for (int i = 0; i < animatorWrapper.LayerCount; i++)
                        {
                            if (layerWeights.ContainsKey(i))
                            {
                                // For example, weights 1 → 0 at progress 0.25 give 0.75.
                                animatorWrapper.SetLayerWeight(i, Mathf.Lerp(layerWeights[i].Key, layerWeights[i].Value, t.progress));
                            }
                        }
                        // The blender controller's "delta" float gets the same 0 to 1 progress as
                        // the weights.
                        animatorWrapper.SetFloat(deltaHash, t.progress);
                    }
                    yield return null;
                }

                // States are captured before the swap to the target so playback positions can be
                // restored after it.
                if (animatorWrapper.IsValid)
                {
                    for (int i = 0; i < max; i++)
                    {
                        oldStates.Add(animatorWrapper.GetCurrentAnimatorStateInfo(i));
                    }
                }
            }

            if (animatorWrapper.IsValid)
            {
                // The real target controller replaces the temporary override controller only once
                // the timer has finished.
                animatorWrapper.RuntimeAnimatorController = targetAnimationController;
                if (actualBlendingLayers != null)
                {
                    for (int i = 0; i < actualBlendingLayers.Count && i < oldStates.Count; i++)
                    {
                        animatorWrapper.Play(animatorWrapper.GetCurrentAnimatorStateHash(actualBlendingLayers[i]), actualBlendingLayers[i], oldStates[i].normalizedTime);
                    }
                }
                animatorWrapper.ResampleAllLayers();
            }
        }

        /// <summary>
        /// The hash is computed once and reused every frame.
        /// </summary>
        private static readonly int deltaHash = Animator.StringToHash("delta");
    }
}
