/*
 * Pairs a consumable with an inspector-editable chance limited to 0–1 by Range and defaulting to
 * 1.
 */
using System;
using UnityEngine;

namespace Turtles
{
    [Serializable]
    public class WeighedConsumable
    {
        [SerializeField] private Consumable identifier;
        [SerializeField, Range(0,1)] private float chance = 1.0f;
   
        public Consumable Identifier { get { return identifier; } }
        public float Chance { get { return chance; } }
    }
}
