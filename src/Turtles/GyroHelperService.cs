/*
 * Reads device orientation from a native Android gyroscope plugin and offers an attitude with a
 * yaw offset removed. The constructor starts the plugin, then a coroutine polls until the first
 * non-zero quaternion arrives, stores it, recalibrates and raises GyroInitializedEvent. Only after
 * that does each Unity update copy the native quaternion into a hidden persistent transform.
 * Callers read GetCalibratedAttitude, which removes the yaw offset stored by Recalibrate.
 */
using System.Collections;
using System;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class GyroHelperService : IBootstrapService, IDisposable
    {
        public delegate void CalibrateGyroscope(Quaternion newAttitude);

        public event Action GyroInitializedEvent = () => { };
        public event CalibrateGyroscope GyroRecalibratedEvent = (newAttitude) => { };

        public bool Initialised { get; private set; }

        private UnityCallbackService unityCallbackService;
        /// <summary>
        /// Hidden scene transform that holds the latest raw attitude, so its eulerAngles can be
        /// read during recalibration.
        /// </summary>
        private Transform rawGyroRotation;
        /// <summary>
        /// Yaw in degrees removed from the raw attitude; set only by Recalibrate.
        /// </summary>
        private float yAngleOffset;
        private AndroidJavaObject betterGyro;

        public GyroHelperService(CoroutineService coroutineService, UnityCallbackService unityCallbackService)
        {
            this.unityCallbackService = unityCallbackService;

            rawGyroRotation = new GameObject("GyroHelperServiceRaw").transform;
            rawGyroRotation.position = Vector3.zero;
            rawGyroRotation.rotation = Quaternion.identity;
            UnityEngine.Object.DontDestroyOnLoad(rawGyroRotation);

            // The pause callback stops the native gyro while paused and restarts it on resume.
            unityCallbackService.ApplicationPauseEvent += this.ActivateGyro;

            AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
            betterGyro = new AndroidJavaObject("com.telrotra.bettergyro.BetterGyro");
            betterGyro.Call("setContext", unityActivity);

            // With no gyroscope the constructor returns early: no initialisation coroutine runs,
            // Initialised stays false and no update handler is attached.
            if (!betterGyro.Call<bool>("startGyro"))
            {
                Debug.LogError("CRITICAL ERROR  =>  Device does not have a gyroscope");
                return;
            }

            coroutineService.StartCoroutine(CheckIfInitialised(), this, "SensorService: GyroHelper > Init");

            unityCallbackService.UpdateEvent += OnUpdateEvent;
        }
        
        public void ActivateGyro(bool toActivate)
        {
            // A true argument, as sent while the application is pausing, stops the native sensor;
            // false restarts it.
            if (toActivate)
            {
                betterGyro.Call("stopGyro");

                Debug.Log("Gyro stopped");

                return;
            }

            betterGyro.Call("restartGyro");

            Debug.Log("Gyro started");
        }

        public void Dispose()
        {
            unityCallbackService.UpdateEvent -= OnUpdateEvent;
        }

        public Quaternion GetCalibratedAttitude()
        {
            // Example: raw yaw 90 after Recalibrate() gives an offset of 90, so rotating by -90
            // about world up yields yaw 0 while pitch and roll are kept.
            return Quaternion.AngleAxis(-yAngleOffset, Vector3.up) * rawGyroRotation.rotation;
        }

        public void Recalibrate()
        {
            Recalibrate(Quaternion.identity);
        }

        public void Recalibrate(Quaternion quaternion)
        {
            // Stores the difference so the current raw yaw maps to the target's yaw; during
            // initialisation the recalibrated event is not raised because Initialised is still
            // false.
            yAngleOffset = rawGyroRotation.eulerAngles.y - quaternion.eulerAngles.y;
            if (Initialised)
            {
                GyroRecalibratedEvent?.Invoke(GetCalibratedAttitude());
            }
        }

        //Is initialised when angles return a valid value
        private IEnumerator CheckIfInitialised()
        {
            // Real-time wait, so a zero time scale does not hold back the first poll.
            yield return new WaitForSecondsRealtime(1.5f);

            while (!Initialised)
            {
                var newAttitude = GetNativeAndroidQuaternion();

                Debug.Log("Gyro settings >>>>>>>     Attitude => " + Input.gyro.attitude +
                              "   enabled => " + Input.gyro.enabled +
                              "   update => " + Input.gyro.updateInterval +
                              "   rotationRate => " + Input.gyro.rotationRate +
                              "   rotationRateUnbiased => " + Input.gyro.rotationRateUnbiased +
                              "   gravity => " + Input.gyro.gravity +
                              "   userAcceleration => " + Input.gyro.userAcceleration);

                // An all-zero quaternion is treated as no reading yet, and the loop polls again
                // next frame.
                if (newAttitude.x != 0 || newAttitude.y != 0 || newAttitude.z != 0 || newAttitude.w != 0)
                {
                    rawGyroRotation.rotation = newAttitude;
                    Recalibrate();

                    Initialised = true;

                    GyroInitializedEvent?.Invoke();
                }

                yield return null;
            }
        }

        private void OnUpdateEvent()
        {
            if (!Initialised)
            {
                return;
            }

            UpdateAttitudeInternal();
        }

        private void UpdateAttitudeInternal()
        {
            rawGyroRotation.rotation = GetNativeAndroidQuaternion();
        }

        private Quaternion GetNativeAndroidQuaternion()
        {
            var unityQuaternion = betterGyro.Call<float[]>("getUnityQuaternion");
            return new Quaternion(unityQuaternion[0], unityQuaternion[1], unityQuaternion[2], unityQuaternion[3]);
        }
    }
}
