using System;
using System.Collections.Generic;
using Telrotra.Utils.Actors;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Bones;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Turtles
{
    /// <summary>
    /// Provides a dynamic setup for Pizza and Taco application machines that allow for multiple toppings.
    /// </summary>
    public class BaseToppingDispenserInfo : Info, IDisposable
    {
        [Serializable]
        public class ToppingMapping
        {
            public Consumable Consumable;

            [ConstantTag(typeof(string), typeof(DispenserAnimationBoolNone),
                typeof(DispenserAnimationBools))]
            public string ToppingAnimatorBool;
        }

        [SerializeField] protected ToppingMapping[] toppingMappings;
        [SerializeField] [GuidResource(typeof(StationTimer))] protected string timerPrefab;

        /// <summary>
        /// Built from the serialized mappings at injection; a repeated consumable throws on Add.
        /// </summary>
        protected Dictionary<Consumable, string> toppingAnimatorBools;

        public Transform ConsumableHolderBone { get; private set; }
        public StationTimer Timer { get; private set; }
        public ToppingMapping[] ToppingMappings => toppingMappings;

        public void InjectDependencies([InjectionIdentifier("GRAPHIC")] GameObject graphic,
            BoneTypeLookup boneTypeLookup, PlayerService playerService)
        {
            toppingAnimatorBools = new Dictionary<Consumable, string>();
            foreach (var mapping in toppingMappings)
                toppingAnimatorBools.Add(mapping.Consumable, mapping.ToppingAnimatorBool);

            ConsumableHolderBone = boneTypeLookup.GetBone("Consumable_Holder_Joint");

            // The prefab is used only if its GUID resolves; otherwise the timer already under the
            // graphic is used.
            if (!string.IsNullOrEmpty(timerPrefab) && timerPrefab.LoadGUIDIfAvailable<StationTimer>() != null)
            {
                // Load in the timer dynamically from the provided prefab GUID.
                Timer = UnityEngine.Object.Instantiate(timerPrefab.LoadGUID<StationTimer>(),
                    boneTypeLookup.GetBone("Timer_Holder"));
                // Zeroed so the timer sits exactly on the holder bone.
                Timer.transform.localPosition = Vector3.zero;
                Timer.transform.localRotation = Quaternion.identity;
            }
            else
            {
                // Fallback to taking the timer from the station graphic.
                Timer = graphic.GetComponentInChildren<StationTimer>();
            }
        }

        /// <summary>
        /// Gets the animation parameter bool with which the station displays that a specific consumable is being used.
        /// </summary>
        public string GetToppingParameter(Consumable consumable)
        {
            if (!toppingAnimatorBools.ContainsKey(consumable))
            {
                Debug.LogError($"{consumable} not available as topping");
                // Unmapped consumables log an error and return an empty string instead of
                // throwing.
                return "";
            }

            return toppingAnimatorBools[consumable];
        }

        public void Dispose()
        {
            // Assumes a timer was found; if the graphic had none this throws.
            UnityEngine.Object.Destroy(Timer.gameObject);
        }
    }
}
