/*
 * Declares an empty MonoBehaviour that has no fields or behaviour of its own.
 */
using UnityEngine;

namespace Telrotra.Utils.ButtonComponents
{
    public class InteractiveButtonComponent : MonoBehaviour
    {
    }
}
