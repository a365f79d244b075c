/*
 * Drives the camera graphic from the device gyro. Each UpdateRotation smooths the calibrated
 * attitude into nativeRotationObj, takes the rotation between the previous and new native values,
 * and applies it to cameraRotationObj, so the camera follows gyro changes rather than the raw
 * attitude. The focus helper can then replace the rotation and field of view, and the result is
 * written to the graphic only while the gyro is initialised. Recalibration and PlaceCamera reset
 * both helper transforms to a given rotation. The two helper objects survive scene loads until
 * Dispose destroys them.
 */
using System;
using UnityEngine;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using Telrotra.Utils.TimeKeeping;
using Telrotra.Utils.Pooling;
using Telrotra.Utils.Events;

namespace Turtles
{
    public class GyroCameraExecutor : Executor, IDisposable
    {
        /// <summary>
        /// The smoothing constants feed SetNativeGyroRotation: small gyro changes are followed
        /// slowly and large ones quickly.
        /// </summary>
        private const float GYRO_SMOOTHING = 0.7f;
        private const float GYRO_BIAS = 1.0f;
        private const float GYRO_MAX_ANGLE_SMOOTHING = 4.0f;
        private const float GYRO_MIN_SMOOTHING = 0.1f;
        /// <summary>
        /// Native rotation before this frame's smoothing step, used to compute the delta applied to
        /// the camera.
        /// </summary>
        private Quaternion oldNativeRotation = Quaternion.identity;

        Transform rootTrans;
        GyroHelperService gyroHelperService;
        Camera cameraComponent;
        Transform graphic;
        Transform nativeRotationObj;
        Transform cameraRotationObj;
        CameraFocusHelper cameraFocusHelper;

        public void InjectDependencies(GyroHelperService gyroHelperService, CoroutineService coroutineService, FocusCameraHelperService focusCameraHelperService, HangoutConfiguration hangoutConfiguration, GlobalEvents globalEvents, [InjectionIdentifier("ROOT_TRANSFORM")] Transform rootTrans, [InjectionIdentifier("GRAPHIC")] GameObject graphic)
        {
            this.rootTrans = rootTrans;
            this.gyroHelperService = gyroHelperService;
            this.graphic = graphic.transform;

            nativeRotationObj = new GameObject("GyroCameraExecutorNativeRotation").transform;
            cameraRotationObj = new GameObject("GyroCameraExecutorCameraRotation").transform;
            // Both helper objects persist across scene loads; Dispose is what destroys them.
            GameObject.DontDestroyOnLoad(cameraRotationObj.gameObject);
            GameObject.DontDestroyOnLoad(nativeRotationObj.gameObject);

            cameraComponent = graphic.GetComponentInChildren<Camera>();

            gyroHelperService.GyroRecalibratedEvent += OnGyroRecalibratedEvent;
            
            // The helper is given the camera's starting field of view and rotation, and rotates
            // around the native rotation object and the root.
            cameraFocusHelper = new CameraFocusHelper(cameraComponent.fieldOfView, nativeRotationObj, rootTrans, cameraComponent.transform.rotation, coroutineService, focusCameraHelperService, hangoutConfiguration, globalEvents);
        }

        public void Dispose()
        {
            gyroHelperService.GyroRecalibratedEvent -= OnGyroRecalibratedEvent;

            if (nativeRotationObj != null)
            {
                GameObject.Destroy(nativeRotationObj.gameObject);
            }
            if (cameraRotationObj != null)
            {
                GameObject.Destroy(cameraRotationObj.gameObject);
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return cameraComponent.WorldToScreenPoint(position);
        }

        public void UpdateRotation()
        {
            Quaternion newRotation = GetCameraGyroRotation();
            Quaternion overrideQuaternion;
            float overrideFov;

            // While a focus or lock is active, the helper's rotation and field of view replace the
            // gyro result for this frame.
            if (cameraFocusHelper.ApplyFocus(newRotation, out overrideQuaternion, out overrideFov))
            {
                newRotation = overrideQuaternion;
                cameraComponent.fieldOfView = overrideFov;
            }

            if (gyroHelperService.Initialised)
            {
                graphic.rotation = newRotation;
            }
        }

        public void PlaceCamera(Vector3 position, Quaternion quaternion)
        {
            rootTrans.position = position;
            SetRotations(quaternion);
        }

        public void InitiateFocus(float duration, CameraFocusHelper.FocusTarget target)
        {
            cameraFocusHelper.InitiateFocus(duration, target, cameraComponent.aspect, graphic.position, cameraComponent.transform.localPosition);
        }

        public void LockCamera()
        {
            cameraFocusHelper.InitiateLock(cameraComponent.transform.rotation);
        }

        public void RemoveFocus(float duration)
        {
            if (cameraFocusHelper.RotationLock.HasValue)
            {
                // Keeps the gyro pitch and roll but takes the yaw from the lock, so after
                // unlocking the camera carries on from the heading it was locked at.
                cameraRotationObj.rotation = Quaternion.Euler(cameraRotationObj.eulerAngles.x, cameraFocusHelper.RotationLock.Value.eulerAngles.y, cameraRotationObj.eulerAngles.z);
            }

            cameraFocusHelper.RemoveFocus(duration);
        }

        void OnGyroRecalibratedEvent(Quaternion quaternion)
        {
            SetRotations(quaternion);
            // The graphic jumps to the new native rotation right away instead of waiting for the
            // next UpdateRotation.
            graphic.rotation = nativeRotationObj.rotation;
        }

        void SetRotations(Quaternion rotation)
        {
            nativeRotationObj.rotation = rotation;
            cameraRotationObj.rotation = rotation;
        }

        Quaternion GetCameraGyroRotation()
        {
            SetCameraGyroRotation();
            return cameraRotationObj.rotation;
        }

        void SetCameraGyroRotation()
        {
            SetNativeGyroRotation();
            Quaternion delta = GetNativeGyroDelta();
            // The delta is multiplied on the right, so it is applied in the camera rotation's
            // local frame on top of any earlier offset.
            cameraRotationObj.rotation = cameraRotationObj.rotation * delta;
        }

        void SetNativeGyroRotation()
        {
            // Saved before the update; without an initialised gyro the rotation stays the same and
            // the delta is identity.
            oldNativeRotation = nativeRotationObj.rotation;

            if (gyroHelperService.Initialised)
            {
                Quaternion rawGyroAttitude = gyroHelperService.GetCalibratedAttitude();

                float angle = Quaternion.Angle(rawGyroAttitude, nativeRotationObj.rotation);
                // The factor grows with the angle between the gyro and the current rotation: at 1
                // degree (angle − 1) / 4 = 0 gives 0.1, at 3 degrees 0.5 gives 0.4, and from 5
                // degrees up it stays at 0.7.
                float smoothing = Mathf.Lerp(GYRO_MIN_SMOOTHING, GYRO_SMOOTHING, Mathf.Clamp01((angle - GYRO_BIAS) / GYRO_MAX_ANGLE_SMOOTHING));

                nativeRotationObj.rotation = Quaternion.Slerp(nativeRotationObj.rotation, rawGyroAttitude, smoothing);
            }
            else
            {
                Debug.LogError("No valid rotation could be generated due to the platform");
            }
        }

        Quaternion GetNativeGyroDelta()
        {
            // Inverse(old) * new is the rotation that takes the previous native rotation to the
            // current one.
            return Quaternion.Inverse(oldNativeRotation) * nativeRotationObj.rotation;
        }
    }
}
