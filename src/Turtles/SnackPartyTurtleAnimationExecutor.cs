/*
 * Drives a turtle's reaction when the player feeds it. A declined feed only sets the Decline
 * animator flag. A successful one runs a coroutine that takes the reserved item from the player's
 * inventory, starts the eat or drink animation, waits for the Reacting state, spawns score
 * particles and adds score, tweens the item to the turtle, and plays the consumption loop before
 * clearing flags. Coroutines run with this object as their context, so Dispose can stop them and
 * destroy any item or effects still in use. receivingItem is set at the start of the success
 * routine and cleared at the end of EatRoutine, and IsConsumingItem reports it.
 */
using System;
using System.Collections;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Animations;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Bones;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class SnackPartyTurtleAnimationExecutor : Executor, IDisposable
    {
        /// <summary>
        /// Extra seconds added to the current animation length when timing the item pull for happy
        /// turtles.
        /// </summary>
        private const float ANIMATION_DELAY_ITEM_GRAB = 0.12f;
        /// <summary>
        /// True from the moment a success routine reserves an item until EatRoutine finishes.
        /// </summary>
        public bool IsConsumingItem { get { return receivingItem != null; } }

        /// <summary>
        /// Hashes are computed once. Eat, Drink, StartConsume, Decline and Mood go to the turtle
        /// animator. Drink Start and Drink Stop are triggers on the optional consumption-effects
        /// animator.
        /// </summary>
        private static readonly int EAT_ANIMATION_PARAM = Animator.StringToHash("Eat");
        private static readonly int DRINK_ANIMATION_PARAM = Animator.StringToHash("Drink");
        private static readonly int START_CONSUME_ANIMATION_PARAM = Animator.StringToHash("StartConsume");
        private static readonly int DECLINE_ANIMATION_PARAM = Animator.StringToHash("Decline");
        private static readonly int MOOD_ANIMATION_PARAM = Animator.StringToHash("Mood");
        private static readonly int DRINK_START_ANIMATION_PARAM = Animator.StringToHash("Drink Start");
        private static readonly int DRINK_STOP_ANIMATION_PARAM = Animator.StringToHash("Drink Stop");

        /// <summary>
        /// Asset GUIDs resolved with LoadGUID when a score is awarded. The hangry variant is used
        /// when the turtle was Hangry at feed time.
        /// </summary>
        [SerializeField, GuidResource(typeof(ParticlesLerpTowards))]
        private string scoreParticles;
        [SerializeField, GuidResource(typeof(ParticlesLerpTowards))]
        private string hangryScoreParticles;

        private GameObject root;

        private AnimatorWrapper animatorWrapper = null;

        private BoneTypeLookup boneTypeLookup;
        private CoroutineService coroutineService;
        private BiomechanicStateInfo biomechanicStateInfo;

        private SnackPartyService snackPartyService;

        private PlayerService playerService;

        private TurtleSnackPartyInfo turtleSnackPartyInfo;

        private AnalyticsItemReceivedService analyticsItemReceivedService;

        private IConsumableItem receivingItem;
        private  HappyTurtleFeedbackExecutor happyTurtleFeedbackExecutor;

        /// <summary>
        /// Spawned consumption effects, kept so that Dispose can destroy them if the eat routine is
        /// interrupted.
        /// </summary>
        private GameObject effectsObj;

        public void InjectDependencies(TurtleSnackPartyInfo turtleSnackPartyInfo, BiomechanicStateInfo biomechanicStateInfo, AnimatorWrapper animatorWrapper,
             BoneTypeLookup boneTypeLookup, CoroutineService coroutineService,
             PlayerService playerService, SnackPartyService snackPartyService, [InjectionIdentifier("ROOT_GAMEOBJECT")] GameObject root, HappyTurtleFeedbackExecutor happyTurtleFeedbackExecutor, AnalyticsItemReceivedService analyticsItemReceivedService)
        {
            this.turtleSnackPartyInfo = turtleSnackPartyInfo;
            this.root = root;
            this.animatorWrapper = animatorWrapper;
            this.boneTypeLookup = boneTypeLookup;
            this.biomechanicStateInfo = biomechanicStateInfo;
            this.coroutineService = coroutineService;
            this.playerService = playerService;
            this.snackPartyService = snackPartyService;
            this.happyTurtleFeedbackExecutor = happyTurtleFeedbackExecutor;
            this.analyticsItemReceivedService = analyticsItemReceivedService;
            // Analytics flags are reset each time dependencies are injected.
            analyticsItemReceivedService.ResetBools();
        }

        public void Dispose()
        {
            // Stops every coroutine started with this object as context, halting a feed in
            // progress.
            coroutineService.StopContext(this);
            // The null-conditional means only an item still being consumed is destroyed.
            receivingItem?.Destroy();
            if(effectsObj != null)
            {
                UnityEngine.Object.Destroy(effectsObj);
            }
        }

        /// <summary>
        /// success chooses between the full consume sequence and the decline flag. grabWithLeftArm
        /// chooses the Item_L or Item_R bone for the effects.
        /// </summary>
        public void FeedItem(bool success, bool grabWithLeftArm)
        {
            if (success)
            {
                coroutineService.StartCoroutine(SuccessMainRoutine(success, grabWithLeftArm), this, "");
            }
            else
            {
                animatorWrapper.SetBool(DECLINE_ANIMATION_PARAM, true);
            }
        }

        public void SetMood(int mood)
        {
            animatorWrapper.SetInteger(MOOD_ANIMATION_PARAM, mood);
        }

        private IEnumerator SuccessMainRoutine(bool success, bool grabWithLeftArm)
        {
            // Mood is read once at the start, so patience changes during the routine do not alter
            // the score type or the happy delay.
            bool hangry = turtleSnackPartyInfo.CurrentHangryness == Hangryness.Hangry;
            bool happy = turtleSnackPartyInfo.CurrentHangryness == Hangryness.Happy;

            // The item reserved for this turtle's root object becomes the one being consumed. It
            // stays reserved in the inventory until PullItem.
            receivingItem = playerService.PlayerActor.GetInfo<InventoryInfo>().GetReservedItem(root);
            int animParamHash = GetItemParameterHash(receivingItem);
            animatorWrapper.SetBool(START_CONSUME_ANIMATION_PARAM, true);
            animatorWrapper.SetBool(animParamHash, true);

            analyticsItemReceivedService.CheckFoodForAnalytics(receivingItem.ConsumableData.Identifier);

            // Waits one frame, then polls every frame until the biomechanic state reports
            // Reacting.
            yield return null;

            while (!biomechanicStateInfo.IsInAnyOfStates("Reacting"))
            {
                yield return null;
            }

            // The score is awarded only after the reaction state has begun.
            IncreaseScore(hangry);

            if(happy)
            {
                happyTurtleFeedbackExecutor.SpawnFeedback();

                float animationLength = animatorWrapper.GetCurrentAnimatorStateInfo(0).length;
                // The wait uses the length of layer 0's current state. Example: a 1.5 s state, a
                // 0.12 s delay and a 0.4 s tween give a wait of 1.22 s before the pull starts.
                yield return new WaitForSeconds(animationLength + ANIMATION_DELAY_ITEM_GRAB - receivingItem.TotalTweenDuration);
            }
            PullItem(receivingItem);

            // Flag flipped by the callback registered on the item's tween. The loop below checks
            // it each frame before eating starts.
            bool isInRange = false;
            receivingItem.AddTweenCallback(0, () =>
            {
                isInRange = true;
                return;
            });

            while (!isInRange)
            {
                yield return null;
            }

            // EatRoutine runs as a nested coroutine under the same context, so StartConsume is
            // cleared only after it completes.
            yield return coroutineService.StartCoroutine(EatRoutine(receivingItem.ConsumableData.EatTime, grabWithLeftArm ? "Item_L" : "Item_R", animParamHash), this, "");
            animatorWrapper.SetBool(START_CONSUME_ANIMATION_PARAM, false);
        }

        private void IncreaseScore(bool hangry)
        {
            // Hangry turtles get the hangry particle prefab and HangryConsumeScore; all others get
            // the normal prefab and ConsumeScore.
            var scoreObj = (hangry) ? UnityEngine.Object.Instantiate(hangryScoreParticles.LoadGUID<ParticlesLerpTowards>()) : UnityEngine.Object.Instantiate(scoreParticles.LoadGUID<ParticlesLerpTowards>());
            // This is the direction from the player to the head, flattened to the horizontal
            // plane. The particles spawn one unit beyond the head, away from the player, and face
            // back toward them.
            Vector3 forward = (boneTypeLookup.GetBone("Head_M").transform.position - playerService.PlayerActor.transform.position);
            forward = forward.FlattenY().normalized;
            scoreObj.transform.position = boneTypeLookup.GetBone("Head_M").transform.position + forward;
            scoreObj.transform.forward = -forward;

            // The modifier floors the base score times the item's multiplier. For example, 10 ×
            // 1.5 gives 15 and 10 × 1.25 gives 12.
            snackPartyService.AddScore(hangry ? snackPartyService.Level.HangryConsumeScore : snackPartyService.Level.ConsumeScore, scoreObj, new[] { new ScoreModifier(score => { return Mathf.FloorToInt(score * receivingItem.ConsumableData.ScoreMultiplier); }) });
        }

        /// <summary>
        /// Maps the item's consume type to the Eat or Drink flag; any other type is logged and -1
        /// is returned.
        /// </summary>
        private int GetItemParameterHash(IConsumableItem receivingItem)
        {
            switch (receivingItem.ConsumableData.ConsumeType)
            {
                case Turtles.ConsumeType.Eating:
                    return EAT_ANIMATION_PARAM;
                case Turtles.ConsumeType.Drinking:
                    return DRINK_ANIMATION_PARAM;
                default:
                    Debug.Log("No parameter found for " + receivingItem.ConsumableData.ConsumeType);
                    return -1;
            }
        }

        private IEnumerator EatRoutine(float variableConsumeTime, string boneTypeDescriptor, int animParamHash)
        {
            Animator consumableAnimator = null;
            // The effects prefab is optional. When present, it is spawned to follow the chosen
            // hand bone, and its Animator, if it has one, receives the drink triggers.
            if(receivingItem.ConsumableData.OptionalAnimatedConsumptionEffects != null)
            {
                effectsObj = GameObject.Instantiate(receivingItem.ConsumableData.OptionalAnimatedConsumptionEffects);
                effectsObj.AddComponent<FollowBoneType>().Initialize(boneTypeLookup, boneTypeDescriptor);
                consumableAnimator = effectsObj.GetComponent<Animator>();
            }

            // The item is disposed here, with audio, before the routine waits for the looped
            // state.
            receivingItem.Dispose(playAudio: true);

            // Waits for either looped consuming state before starting the effects animation.
            while (!biomechanicStateInfo.IsInAnyOfStates("ConsumingLooped", "ConsumingLoopedHoldingItem"))
            {
                yield return null;
            }
            if(consumableAnimator != null)
            {
                consumableAnimator.SetTrigger(DRINK_START_ANIMATION_PARAM);
            }

            // Consumption lasts the item's EatTime in seconds, plus 0.1 s when an effects animator
            // received the stop trigger.
            yield return new WaitForSeconds(variableConsumeTime);
            if (consumableAnimator != null)
            {
                consumableAnimator.SetTrigger(DRINK_STOP_ANIMATION_PARAM);
                yield return new WaitForSeconds(0.1f);
            }
            // Clearing the eat or drink flag lets the animator leave the consuming states. The
            // next loop waits until neither holding-item state is active before cleaning up.
            animatorWrapper.SetBool(animParamHash, false);

            while (biomechanicStateInfo.IsInAnyOfStates("ConsumingHoldingItem", "ConsumingLoopedHoldingItem"))
            {
                yield return null;
            }
            if(effectsObj != null)
            {
                GameObject.Destroy(effectsObj);
            }
            // Clearing the item makes IsConsumingItem false again.
            receivingItem = null;
        }

        /// <summary>
        /// Removes the reservation from the inventory, then tweens the item to the FoodGrabLocation
        /// bone, or to the root's transform when the lookup yields null, and parents it there on
        /// arrival.
        /// </summary>
        private void PullItem(IConsumableItem consumableItem)
        {
            playerService.PlayerActor.GetInfo<InventoryInfo>().RemoveReservedItem(root);
            var targetTransform = boneTypeLookup.GetBone("FoodGrabLocation") ?? root.transform;
            consumableItem.GoTowards(targetTransform, TweenDestinationType.Turtle, "INVENTORY_TO_TURTLE", () =>
            {
                consumableItem.SetParentAndPosition(targetTransform);
            }, false);
        }
    }
}
