using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    /// <summary>
    /// A copy of a touch taken when the touch list is harvested, so a helper can keep and compare
    /// touches after the engine's own list has moved on. The lower-case names mirror Touch.
    /// </summary>
    public struct VirtualTouch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;

        public VirtualTouch(Touch touch)
        {
            fingerId = touch.fingerId;
            phase = touch.phase;
            position = touch.position;
        }
    }
}
