/*
 * Adds pizza animation names and oven timing to the topping dispenser settings. Oven emission
 * depends on the time since baking began: it follows the bake curve over ovenBakeTime, then the
 * cool curve over ovenEmissionCoolTime, and is zero after that.
 */
using UnityEngine;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Injection;

namespace Turtles
{
    public class PizzaDispenserInfo : BaseToppingDispenserInfo
    {
        public string PizzaToOven 
        { 
            get => "PizzaToOven"; 
        }
        public string OvenOpen 
        { 
            get => "OvenOpen"; 
        }
        /// <summary>
        /// The property name and the string differ: TakePizza returns "PizzaTake".
        /// </summary>
        public string TakePizza 
        { 
            get => "PizzaTake"; 
        }
        public string Jiggle 
        { 
            get => "Jiggle"; 
        }
        public string PizzaToppingFull 
        { 
            get => "PizzaToppingFull"; 
        }
        public string OvenFull 
        { 
            get => "OvenFull"; 
        }
        public string CounterFull 
        { 
            get => "CounterFull"; 
        }
        public string InvFull 
        { 
            get => "InvFull"; 
        }
        public readonly string OvenTemperature = "OvenTemperature";

        [SerializeField] private float ovenBakeTime = 7f;
        public float OvenBakeTime
        {
            get => ovenBakeTime;
        }

        [SerializeField] private float ovenEmissionCoolTime = 3f;
        public float OvenCoolTime 
        { 
            get => ovenEmissionCoolTime; 
        }

        [SerializeField] private AnimationCurve ovenBakeEmissionCurve;
        [SerializeField] private AnimationCurve ovenEmissionCoolCurve;

        /// <summary>
        /// With the defaults, the total is 7 + 3 = 10 seconds.
        /// </summary>
        public float TotalOvenEmissionTime
        {
            get => ovenBakeTime + ovenEmissionCoolTime;
        }

        /// <summary>
        /// Maps elapsed time to a 0..1 position within the current phase. With the defaults, time
        /// 3.5 evaluates the bake curve at 3.5 / 7 = 0.5, time 8.5 evaluates the cool curve at (8.5
        /// − 7) / 3 = 0.5, and time 10 or more returns 0.
        /// </summary>
        public float GetOvenEmission(float time)
        {
            if (time < ovenBakeTime)
            {
                return ovenBakeEmissionCurve.Evaluate(time / ovenBakeTime);
            }
            else if (time < TotalOvenEmissionTime)
            {
                return ovenEmissionCoolCurve.Evaluate((time - ovenBakeTime) / ovenEmissionCoolTime);
            }
            else
            {
                return 0f;
            }
        }
    }
}
