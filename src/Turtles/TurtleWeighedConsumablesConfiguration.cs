/*
 * Stores weighted consumables as a ScriptableObject and picks one at random. The weights are
 * copied into an array in list order, and the index returned by WeighedRandomness selects the
 * identifier of the matching entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Turtles
{
    public class TurtleWeighedConsumablesConfiguration : ScriptableObject
    {
        [SerializeField]
        private List<WeighedConsumable> consumables = new List<WeighedConsumable>();

        public IEnumerable<WeighedConsumable> Consumables => consumables;

        public float[] GetConsumableWeigths()
        {
            float[] chances = new float[consumables.Count];

            for (int i = 0; i < consumables.Count; i++)
            {
                chances[i] = consumables[i].Chance;
            }

            return chances;
        }
        
        public Consumable GetRandomConsumable()
        {
            return consumables[WeighedRandomness.Get(GetConsumableWeigths())].Identifier;
        }
    }
}
