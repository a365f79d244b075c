/*
 * A scriptable object that holds every consumable's data and is served as a service.
 * GetConsumableData walks the list in order and returns the first entry with a matching
 * identifier, so with duplicates the earlier entry wins; it returns null when nothing matches.
 */
using Telrotra.Utils.Attributes;
using System.Collections.Generic;
using UnityEngine;
using Telrotra.Utils.Services;

namespace Turtles
{
    public class ConsumablesDatabase : ScriptableObject, IService
    {
        [SerializeField] private List<ConsumableData> consumables = new List<ConsumableData>();

        public List<ConsumableData> Consumables { get { return consumables; } }

        public ConsumableData GetConsumableData(Consumable identifier)
        {
            foreach(ConsumableData d in consumables)
            {
                if(d.Identifier == identifier)
                {
                    return d;
                }
            }
            return null;
        }
    }
}
