using UnityEngine;

namespace Turtles
{
    /// <summary>
    /// Spawnpoint for consumables do define where they can be spawned on.
    /// </summary>
    public class ConsumableOrigin : MonoBehaviour
    {
        /// <summary>
        /// Set per spawn point in the inspector to say which consumable may appear there.
        /// </summary>
        [SerializeField] private Consumable SpawnpointFor;
        public Consumable Consumable => SpawnpointFor;
    }
}
