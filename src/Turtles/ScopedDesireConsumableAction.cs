/*
 * While the scope runs, the turtle wants one consumable and grows impatient. On start it takes its
 * desire from the arbiter, sizes a countdown from the level's maximum patience for this turtle and
 * item, and shows a thought bubble. Each update drains the countdown into a patience ratio that
 * drives the bubble and mood, and on stop everything is cleared and the arbiter drops the desire.
 */
using Telrotra.Utils.Entities;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class ScopedDesireConsumableAction : ScopedStateAction<ScopedDesireConsumableAction>
    {
        private GenericTurtleInfo genericTurtleInfo;
        private TurtleSnackPartyInfo turtleSnackPartyInfo;
        private ThoughtBubbleExecutor thoughtBubbleExecutor;
        private SnackPartyTurtleAnimationExecutor turtleAnimationExecutor;
        private SnackPartyArbiterService snackPartyArbiterService;
        private SnackPartyLevelConfiguration snackPartyLevelConfiguration;
        private float timerStart;
        private float timer;
        private IEntity entity;

        public void InjectDependencies(GenericTurtleInfo genericTurtleInfo, TurtleSnackPartyInfo turtleSnackPartyInfo, ThoughtBubbleExecutor thoughtBubbleExecutor,
                                        SnackPartyTurtleAnimationExecutor turtleAnimationExecutor, SnackPartyArbiterService snackPartyArbiterService, SnackPartyService snackPartyService, IEntity entity)
        {
            this.genericTurtleInfo = genericTurtleInfo;
            this.turtleSnackPartyInfo = turtleSnackPartyInfo;
            this.thoughtBubbleExecutor = thoughtBubbleExecutor;
            this.turtleAnimationExecutor = turtleAnimationExecutor;
            this.snackPartyArbiterService = snackPartyArbiterService;

            snackPartyLevelConfiguration = snackPartyService.Level;

            this.entity = entity;
        }

        protected override void OnScopeStarted()
        {
            base.OnScopeStarted();

            // A failed lookup is only logged; the method continues with whatever value the out
            // parameter holds.
            if (!snackPartyArbiterService.GetDesire(entity, out IConsumableData desiredConsumable))
            {
                Debug.LogError("Tried to spawn a thoughtbubble with consumable " + desiredConsumable);
            }

            timerStart = snackPartyLevelConfiguration
                .GetMaxPatienceForTurtle(genericTurtleInfo.turtleName, desiredConsumable);
            timer = timerStart;
            turtleSnackPartyInfo.SetNewDesire(desiredConsumable);
            // Patience starts full at 1, matching a timer equal to timerStart.
            turtleSnackPartyInfo.SetPatience(1);
            thoughtBubbleExecutor.SpawnBubble();
        }

        protected override void OnScopeUpdate()
        {
            base.OnScopeUpdate();
            timer -= Time.deltaTime;
            // Example: timerStart 20 and 5 seconds elapsed give timer 15 and patience 0.75.
            turtleSnackPartyInfo.SetPatience(timer / timerStart);
            thoughtBubbleExecutor.SetPatience();
            thoughtBubbleExecutor.LookAtCamera();
            // Mood is CurrentHangryness truncated toward zero by the cast.
            turtleAnimationExecutor.SetMood((int)turtleSnackPartyInfo.CurrentHangryness);
        }

        protected override void OnScopeStopped()
        {
            base.OnScopeStopped();
            thoughtBubbleExecutor.DestroyBubble();
            // Mood 0 and a null desire reset the turtle before the arbiter releases this entity's
            // desire.
            turtleAnimationExecutor.SetMood(0);
            turtleSnackPartyInfo.SetNewDesire(null);

            snackPartyArbiterService.RemoveDesire(entity);
        }
    }
}
