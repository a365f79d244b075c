/*
 * Keeps its GameObject alive across scene loads from Awake onward.
 */
using UnityEngine;

namespace Turtles
{
    public class DontDestroyOnLoad : MonoBehaviour
    {
        public void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
