/*
 * Extends the topping dispenser settings with frozen yoghurt animation names and a machine time.
 * OvenBakeTime returns froyoMachineTime, which defaults to 5 seconds, so code that reads an oven
 * bake time gets the machine duration.
 */
using UnityEngine;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Injection;

namespace Turtles
{
    public class FrozenYoghurtDispenserInfo : BaseToppingDispenserInfo
    {
        public string MachineFill 
        { 
            get => "MachineFill"; 
        }
        public string ToToppings 
        { 
            get => "ToToppings"; 
        }
        public string SpawnConsumableFroyo 
        { 
            get => "SpawnConsumableFroyo"; 
        }
        public string MachineStationFull 
        { 
            get => "MachineStationFull"; 
        }
        public string ToppingStationFull 
        { 
            get => "ToppingStationFull"; 
        }
        public string ToppingFull 
        { 
            get => "ToppingFull"; 
        }

        [SerializeField] private float froyoMachineTime = 5f;

        public float OvenBakeTime
        { 
            get => froyoMachineTime; 
        }
    }
}
