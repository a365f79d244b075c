/*
 * An empty PropertyAttribute: it only marks fields, so any behaviour comes from a drawer matched
 * to it.
 */
using UnityEngine;

namespace Turtles
{
    public class UniqueIdentifierAttribute : PropertyAttribute
    {
    }
}
