/*
 * Tray component listing the Transforms where inventory items sit; their count is the tray's
 * capacity.
 */
using UnityEngine;

namespace Turtles
{
    public class InventoryGraphic : MonoBehaviour
    {
        [SerializeField]
        private Transform[] itemPositions;

        public Transform[] ItemPositions
        {
            get { return itemPositions; }
        }
    }
}
