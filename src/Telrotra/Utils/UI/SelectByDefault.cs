/*
 * In play mode, makes this game object the EventSystem's current selection on Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Telrotra.Utils.UI
{
    public class SelectByDefault : MonoBehaviour
    {
        private void Start()
        {
            if(Application.isPlaying)
            {
                EventSystem.current.SetSelectedGameObject(this.gameObject);
            }
        }
    }
}
