using System.Collections;
using UnityEngine;

using Telrotra.Utils.ErrorHandling;
using Telrotra.Utils.Services;
using Telrotra.Utils.Users;

namespace Telrotra.Utils.Server {
    /// <summary>
    /// Checks, before a request, that the device is online, that the ping server answers and that
    /// the user is logged in, and reports the first check that fails as an Error.
    /// </summary>
    public class ConnectionChecker {

        public delegate void CheckCallback(bool success, Error error);

        private readonly ICoroutineService coroutineService;
        private readonly IPingServer pingServer;
        private readonly ILoginService loginService;
        private readonly float timeOutTime;

        /// <param name="loginService">Null skips the login check (the login service's own checker).</param>
        /// <param name="timeOutTime">Seconds a ping may take before the check fails with TIME_OUT; 0 for no limit.</param>
        public ConnectionChecker(ICoroutineService coroutineService, IPingServer pingServer, ILoginService loginService, float timeOutTime) {
            this.coroutineService = coroutineService;
            this.pingServer = pingServer;
            this.loginService = loginService;
            this.timeOutTime = timeOutTime;
        }

        /// <summary>
        /// Calls back once: with success, or with NO_INTERNET_CONNECTION, TIME_OUT or a LoginError.
        /// </summary>
        /// <param name="checkInternetOnly">Only the device's network is checked; the ping server is not asked.</param>
        /// <param name="checkLogin">Also requires the login service to be logged in.</param>
        public void CheckConnection(CheckCallback callback, bool checkInternetOnly = false, bool checkLogin = true) {
            if (Application.internetReachability == NetworkReachability.NotReachable) {
                callback(false, new Error(Errors.NO_INTERNET_CONNECTION));
                return;
            }

            // A connection the ping server already reports is not checked again.
            if (checkInternetOnly || pingServer.HasConnection) {
                CompleteWithLoginCheck(callback, checkLogin);
                return;
            }

            var context = new object();
            bool finished = false;
            PingCompletedHandler onPingCompleted = null;

            onPingCompleted = delegate (IPingServer instance, bool success, double serverTime) {
                if (finished) {
                    return;
                }
                finished = true;
                pingServer.PingCompletedEvent -= onPingCompleted;
                coroutineService.StopContext(context);

                if (success) {
                    CompleteWithLoginCheck(callback, checkLogin);
                }
                else {
                    callback(false, new Error(Errors.NO_INTERNET_CONNECTION));
                }
            };

            IEnumerator TimeOut() {
                yield return new WaitForSecondsRealtime(timeOutTime);
                if (!finished) {
                    finished = true;
                    pingServer.PingCompletedEvent -= onPingCompleted;
                    callback(false, new Error(Errors.TIME_OUT));
                }
            }

            pingServer.PingCompletedEvent += onPingCompleted;
            // Started before the ping, so a ping that completes at once still stops it.
            if (timeOutTime > 0f) {
                coroutineService.StartCoroutine(TimeOut(), context, GetType().Name);
            }
            // A ping already running answers this check as well.
            pingServer.Ping();
        }

        void CompleteWithLoginCheck(CheckCallback callback, bool checkLogin) {
            if (checkLogin && loginService != null && !loginService.IsLoggedIn) {
                callback(false, new LoginError(loginService));
                return;
            }
            callback(true, null);
        }
    }
}
