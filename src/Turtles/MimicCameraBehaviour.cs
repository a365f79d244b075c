/*
 * Copies the field of view and the near and far clip planes from one camera to another every
 * frame, so the second camera's projection follows the first.
 */
using UnityEngine;

namespace Turtles
{
    public class MimicCameraBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Camera originalCamera = null;
        [SerializeField]
        private Camera copiedCamera = null;

        public void Update()
        {
            copiedCamera.fieldOfView = originalCamera.fieldOfView;
            copiedCamera.farClipPlane = originalCamera.farClipPlane;
            copiedCamera.nearClipPlane = originalCamera.nearClipPlane;
        }
    }
}
