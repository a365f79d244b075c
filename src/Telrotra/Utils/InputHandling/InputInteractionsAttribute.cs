/*
 * A marker attribute with no data, derived from Unity's PropertyAttribute so it can tag serialized
 * fields.
 */
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public class InputInteractionsAttribute : PropertyAttribute
    {
        public InputInteractionsAttribute()
        {
        }
    }
}
