/*
 * Hides its GameObject in Start, after its Awake and OnEnable.
 */
using UnityEngine;

namespace Turtles
{
    public class DisableOnStart : MonoBehaviour
    {
        public void Start()
        {
            gameObject.SetActive(false);
        }
    }
}
