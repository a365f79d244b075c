/*
 * Scoped holder for the camera rig and camera. Start asks the ICameraProvider for both and stores
 * them. Stop destroys the rig's GameObject and clears both references.
 */
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.CameraControl {

    public class CameraService : IScopedService
    {

        public Transform CameraRigTransform { get; private set; }
        /// <summary>
        /// Reads through Camera, so it is only usable between Start and Stop.
        /// </summary>
        public Transform CameraTransform => Camera.transform;

        public Camera Camera { get; private set; }

        private readonly ICameraProvider cameraProvider;

        public CameraService(ICameraProvider cameraProvider)
        {
            this.cameraProvider = cameraProvider;
        }

        public void Start()
        {
            cameraProvider.Provide(out var cameraRigTransform, out var camera);
            CameraRigTransform = cameraRigTransform;
            Camera = camera;
        }

        public void Stop()
        {
            // Stop needs Start to have run first, since it dereferences CameraRigTransform.
            Object.Destroy(CameraRigTransform.gameObject);
            CameraRigTransform = null;
            Camera = null;
        }
    }
}
