/*
 * Holds per-consumable configuration that is edited in the Unity inspector and exposed read-only
 * through IConsumableData. It covers identity, consume type, icons, prefabs, eating and patience
 * tuning, audio action keys, inventory scale, score multiplier and collider shape.
 * ConsumablesDatabase keeps these entries and finds them by identifier.
 */
using System;
using Telrotra.Utils.Attributes;
using UnityEngine;

namespace Turtles
{
    [Serializable]
    public class ConsumableData : IConsumableData
    {
        [SerializeField] private Consumable identifier;
        [SerializeField] private ConsumeType consumeType;
        [SerializeField] private Sprite icon;
        [SerializeField] private Sprite iconNoShadow;
        [SerializeField] private GameObject prefab;
        [SerializeField] private GameObject animationContainerPrefab;
        /// <summary>
        /// Defaults used when the inspector leaves them unset: eat time 1 and patience multiplier
        /// 1.
        /// </summary>
        [SerializeField] private float eatTime = 1;
        [SerializeField] private float patienceMultiplier = 1;
        [SerializeField] private GameObject optionalAnimatedConsumptionEffects;
        /// <summary>
        /// The three audio fields are public and are picked from the AudioActions constants in the
        /// inspector; each defaults to "NONE".
        /// </summary>
        [SerializeField] [ConstantTag(typeof(string), typeof(AudioActions))] public string audioOnAddedInInventory = "NONE";
        [SerializeField] [ConstantTag(typeof(string), typeof(AudioActions))] public string audioOnDestroyed = "NONE";
        [SerializeField] [ConstantTag(typeof(string), typeof(AudioActions))] public string audioOnLiftoff = "NONE";
        [SerializeField] private Vector3 scaleInInventory = Vector3.one;
        /// <summary>
        /// Unlike the patience multiplier, the score multiplier defaults to 0.
        /// </summary>
        [SerializeField] private float scoreMultiplier = 0;
        /// <summary>
        /// Collider size and center both default to the zero vector.
        /// </summary>
        [SerializeField] private Vector3 colliderSize = Vector3.zero;
        [SerializeField] private Vector3 colliderCenter = Vector3.zero;
        
        public ConsumeType ConsumeType { get { return consumeType; } }
        public Consumable Identifier { get { return identifier; } }
        public Sprite Icon { get { return icon; } }
        public Sprite IconNoShadow { get { return iconNoShadow; } }
        public GameObject Prefab { get { return prefab; } }
        public GameObject AnimationContainerPrefab { get { return animationContainerPrefab; } }
        public float EatTime { get { return eatTime; } }
        public float PatienceMultiplier { get { return patienceMultiplier; } }
        public GameObject OptionalAnimatedConsumptionEffects { get { return optionalAnimatedConsumptionEffects; } }
        public string AudioActionOnAddedInInventory { get { return audioOnAddedInInventory; } }
        public string AudioOnDestroyed { get { return audioOnDestroyed; } }
        public string AudioOnLiftoff { get { return audioOnLiftoff; } }
        public Vector3 ScaleInInventory { get { return scaleInInventory; } }
        public float ScoreMultiplier { get { return scoreMultiplier; } }
        public Vector3 ColliderSize { get { return colliderSize; } }
        public Vector3 ColliderCenter { get { return colliderCenter; } }
    }
}
