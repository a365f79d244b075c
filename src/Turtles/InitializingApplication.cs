/*
 * Sets up the ADBMobile SDK and app-wide runtime settings: context in Awake; lifecycle collection
 * that resumes on enable and unpause and pauses on disable and pause; then, in Start, debug
 * logging, opt-in privacy, a 60 fps target, no screen sleep and a SessionStart action.
 */
using System.Collections.Generic;
using com.adobe.mobile;
using UnityEngine;

namespace Turtles
{
    public class InitializingApplication : MonoBehaviour
    {
        void Awake()
        {
            ADBMobile.SetContext();
        }

        void OnEnable()
        {
            ADBMobile.CollectLifecycleData(new Dictionary<string, object> {{"launch.data", "added" }});
        }

        void OnDisable()
        {
            ADBMobile.PauseCollectingLifecycleData();
        }

        protected void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                ADBMobile.PauseCollectingLifecycleData();
            }
            else
            {
                ADBMobile.CollectLifecycleData();
            }
        }

        public void Start()
        {
            ADBMobile.SetDebugLogging(true);
            ADBMobile.SetPrivacyStatus(ADBMobile.ADBPrivacyStatus.MOBILE_PRIVACY_STATUS_OPT_IN);

            Application.targetFrameRate = 60;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            Analytics.TrackAction("SessionStart");
        }
    }
}
