/*
 * Shows and maintains a turtle's thought bubble for its current desire. SpawnBubble creates it at
 * the ThoughtBubbleLocation bone with the desire's icon and raises indicator and appear-sound
 * events. LookAtCamera turns it about the vertical axis relative to the player, and SetPatience
 * forwards patience and toggles a timer-warning sound. DestroyBubble clears the desire with the
 * arbiter and the info, then closes the bubble, whose closed event destroys its object. Pause
 * events pause or resume the warning sound while a bubble exists, and Dispose removes those
 * subscriptions.
 */
using System;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Bones;
using Telrotra.Utils.Events;
using UnityEngine;

namespace Turtles
{
    public class ThoughtBubbleExecutor : Executor, IDisposable
    {
        private SnackPartyArbiterService snackPartyArbiterService;
        private ThoughtBubbleBehaviour thoughtBubble;
        private BoneTypeLookup boneTypeLookup;
        private TurtleSnackPartyInfo turtleSnackPartyInfo;
        private PlayerService playerService;
        private Transform root;
        private GlobalEvents globalEvents;
        private Actor entity;
        private GenericTurtleInfo genericTurtleInfo;
        /// <summary>
        /// The desire captured at the last SpawnBubble; SetPatience reads it for the warning check.
        /// </summary>
        private IConsumableData consumableData;
        /// <summary>
        /// The previous warning state, used so that PLAY or STOP is sent only when the state
        /// changes.
        /// </summary>
        private bool almostHungry;
        private Transform indicatorTarget { get { return boneTypeLookup.GetBone("ThoughtBubbleLocation").transform; } }

        public void InjectDependencies(PlayerService playerService, GlobalEvents globalEvents, BoneTypeLookup boneTypeLookup, TurtleSnackPartyInfo turtleSnackPartyInfo, SnackPartyArbiterService snackPartyArbiterService, Actor entity, GenericTurtleInfo genericTurtleInfo)
        {
            this.snackPartyArbiterService = snackPartyArbiterService;

            this.boneTypeLookup = boneTypeLookup;
            this.turtleSnackPartyInfo = turtleSnackPartyInfo;
            this.playerService = playerService;
            this.globalEvents = globalEvents;
            this.entity = entity;
            this.genericTurtleInfo = genericTurtleInfo;

            // Subscribed at injection; Dispose must run to unsubscribe.
            globalEvents.Subscribe<PausedEvent>(OnPausedEvent);
            globalEvents.Subscribe<NotPausedEvent>(OnUnpausedEvent);
        }

        public void Dispose()
        {
            globalEvents.Unsubscribe<PausedEvent>(OnPausedEvent);
            globalEvents.Unsubscribe<NotPausedEvent>(OnUnpausedEvent);
        }

        public void SpawnBubble()
        {
            consumableData = turtleSnackPartyInfo.CurrentDesire;
            // No bubble appears for a missing or NONE desire. In that case an existing bubble is
            // left unchanged.
            if (consumableData == null || consumableData.Identifier == Consumable.NONE)
            {
                return;
            }

            // Spawning again destroys the old bubble immediately instead of closing it.
            if (thoughtBubble != null)
            {
                DestroyBubbleNow();
            }

            // Placed at the bone with the prefab's own rotation, then parented with its world
            // position kept, so it follows the bone.
            thoughtBubble = GameObject.Instantiate(turtleSnackPartyInfo.ThoughtBubble, boneTypeLookup.GetBone("ThoughtBubbleLocation").transform.position, turtleSnackPartyInfo.ThoughtBubble.transform.rotation);
            thoughtBubble.transform.SetParent(boneTypeLookup.GetBone("ThoughtBubbleLocation").transform, true);
            thoughtBubble.SetIcon(consumableData.Icon);
            // The bubble's close notification destroys its object. DestroyBubbleNow also removes
            // this handler.
            thoughtBubble.OnClosedEvent += DestroyBubbleNow;

            globalEvents.Invoke(new ShowIndicatorEvent(indicatorTarget, turtleSnackPartyInfo.Portret, turtleSnackPartyInfo.IndicatorBorders, true));
            globalEvents.Invoke(new AudioEvent("PLAY", "SNACKPARTY/THOUGHT_BUBBLE/APPEAR", thoughtBubble.gameObject));
        }

        public void LookAtCamera()
        {
            if(thoughtBubble == null)
            {
                return;
            }
            var targetToLookAt = playerService.PlayerActor.transform.position - thoughtBubble.transform.position;
            Vector3.Normalize(targetToLookAt);

            // Only yaw is kept. Pitch and roll are zeroed and 180° is added, so the bubble's
            // forward points away from the player.
            var lookAtRotationEulerAngles = Quaternion.LookRotation(targetToLookAt).eulerAngles;
            lookAtRotationEulerAngles.x = 0;
            lookAtRotationEulerAngles.y = lookAtRotationEulerAngles.y + 180.0f;
            lookAtRotationEulerAngles.z = 0;

            thoughtBubble.transform.rotation = Quaternion.Euler(lookAtRotationEulerAngles);
        }

        public void SetPatience()
        {
            // The warning needs the level configuration's verdict for this turtle, desire and
            // patience, and it is suppressed once the turtle is Hangry.
            var timerWarning =
                turtleSnackPartyInfo.SnackPartyLevelConfiguration.ShowHangrynessWarning(genericTurtleInfo.turtleName, consumableData, turtleSnackPartyInfo.CurrentPatience) &&
                !(turtleSnackPartyInfo.CurrentHangryness == Hangryness.Hangry);

            if (thoughtBubble == null)
            {
                return;
            }

            thoughtBubble.SetPatience(turtleSnackPartyInfo.CurrentPatience, timerWarning);


            // Edge-triggered: a change from false to true starts the warning sound, and a change
            // from true to false stops it; an unchanged state sends nothing.
            if (!almostHungry && timerWarning)
            {
                globalEvents.Invoke(new AudioEvent("PLAY", "SNACKPARTY/UI/TIMER_WARNING", thoughtBubble.gameObject));
            }
            else if(almostHungry && !timerWarning)
            {
                globalEvents.Invoke(new AudioEvent("STOP", "SNACKPARTY/UI/TIMER_WARNING", thoughtBubble.gameObject));
            }
            almostHungry = timerWarning;
        }

        public void DestroyBubble()
        {
            // The desire is cleared with the arbiter and the info even when no bubble is shown.
            snackPartyArbiterService.RemoveDesire(entity);
            turtleSnackPartyInfo.SetNewDesire(null);
            if (thoughtBubble == null)
            {
                return;
            }

            // Stops a warning sound still playing for this bubble before closing it.
            if (almostHungry)
            {
                globalEvents.Invoke(new AudioEvent("STOP", "SNACKPARTY/UI/TIMER_WARNING", thoughtBubble.gameObject));
            }
            thoughtBubble?.Close();
        }

        protected void DestroyBubbleNow()
        {
            // The handler is removed before destroying, so the destroyed bubble no longer calls
            // back into this executor.
            thoughtBubble.OnClosedEvent -= DestroyBubbleNow;
            GameObject.Destroy(thoughtBubble.gameObject);
        }

        /// <summary>
        /// Sends PAUSE for the timer-warning sound on the bubble's object, only while a bubble
        /// exists.
        /// </summary>
        private void OnPausedEvent(PausedEvent pausedEvent)
        {
            if (thoughtBubble == null)
            {
                return;
            }
            globalEvents.Invoke(new AudioEvent("PAUSE", "SNACKPARTY/UI/TIMER_WARNING", thoughtBubble.gameObject));
        }

        /// <summary>
        /// Sends UNPAUSE for the same sound, under the same condition as the pause handler.
        /// </summary>
        private void OnUnpausedEvent(NotPausedEvent notPausedEvent)
        {
            if (thoughtBubble == null)
            {
                return;
            }
            globalEvents.Invoke(new AudioEvent("UNPAUSE", "SNACKPARTY/UI/TIMER_WARNING", thoughtBubble.gameObject));
        }
    }
}
