/*
 * Abstract tappable MonoBehaviour whose Tap does nothing by default; Start only logs an error when
 * the GameObject lacks a Collider.
 */
using UnityEngine;

namespace Turtles
{
    public abstract class TappableObjectBase : MonoBehaviour, ITappable
    {
        public virtual void Tap(Vector3 tappedPoint, Collider collider)
        {
            
        }

        /// <summary>
        /// Subclasses that override Start should call base to keep this check.
        /// </summary>
        protected virtual void Start()
        {
            if (GetComponent<Collider>() == null)
            {
                Debug.LogError("Can't find collider on this tappableObject", gameObject);
            }
        }
    }
}
