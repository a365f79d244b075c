/*
 * Rule that stays false until a deadline chosen at injection: the current time plus a random chill
 * time that the level configuration gives for this turtle.
 */
using UnityEngine;
using Telrotra.Utils.NodeCore;

namespace Turtles
{
    public class WaitForRandomChillTimeRule : Rule
    {
        private float targetTime;

        public override bool Valid
        {
            get
            {
                // Time.time is scaled game time, so any stretch with a zero time scale lengthens
                // the wait.
                return Time.time >= targetTime;
            }
        }

        public override string DisplayName { get { return "Chilling for a random amount of time"; } }

        /// <summary>
        /// The deadline is set only here, so reading the rule again later does not pick a new time.
        /// </summary>
        public void InjectDependencies(SnackPartyService snackPartyService, GenericTurtleInfo genericTurtleInfo)
        {
            float chilTime = snackPartyService.Level.GetRandomChillTimeForTurtle(genericTurtleInfo.turtleName);
            targetTime = Time.time + chilTime;
        }
    }
}
