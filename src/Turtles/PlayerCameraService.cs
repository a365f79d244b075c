/*
 * Gives access to the player's camera: each property looks up the first Camera under the player
 * actor on every read, so it follows whichever camera is found at that moment. Enabling and
 * disabling apply to every camera found under the player, not just the first.
 */
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class PlayerCameraService : IService
    {
        public float FieldOfView => GetFirstCamera().fieldOfView;
        public Vector3 CameraForward => GetFirstCamera().transform.forward;
        public Vector3 CameraRight => GetFirstCamera().transform.right;
        public Vector3 CameraUp => GetFirstCamera().transform.up;
        public Vector3 CameraPosition => GetFirstCamera().transform.position;
        public Quaternion CameraRotation => GetFirstCamera().transform.rotation;
        public Vector3 CameraEulerAngles => GetFirstCamera().transform.eulerAngles;

        private PlayerService playerService;

        public PlayerCameraService(PlayerService playerService)
        {
            this.playerService = playerService;
        }

        public void InitialiseSpaceUI(Canvas canvas)
        {
            // Screen Space - Camera and World Space canvases use this camera for rendering and
            // event raycasts.
            canvas.worldCamera = GetFirstCamera();
        }

        public void EnablePlayerCamera()
        {
            SetPlayerCamera(true);
        }

        public void DisablePlayerCamera()
        {
            SetPlayerCamera(false);
        }

        public Vector2 WorldToScreenPoint(Vector3 position, Camera.MonoOrStereoscopicEye eye = Camera.MonoOrStereoscopicEye.Mono)
        {
            // The returned Vector3 is converted to Vector2, so the depth in z is dropped and only
            // pixel x and y remain.
            return GetFirstCamera().WorldToScreenPoint(position, eye);
        }

        private Camera GetFirstCamera()
        {
            return playerService.PlayerActor.GetComponentInChildren<Camera>();
        }

        private void SetPlayerCamera(bool value)
        {
            var cameras = playerService.PlayerActor.GetComponentsInChildren<Camera>();
            foreach (var camera in cameras)
            {
                // Unity's null check also skips cameras that have been destroyed.
                if (camera != null)
                {
                    camera.enabled = value;
                }
            }
        }
    }
}
