using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;

using Telrotra.Utils.Extensions;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Server {
    /// <summary>
    /// Pings a server with a GET of its URL. A ping succeeds when the request does, which is what
    /// HasConnection reports; a body holding a number is taken as the server time.
    /// </summary>
    public class PingServer : IPingServer {

        public event ConnectionStatusChangedHandler ConnectionStatusChangedEvent;
        public event PingCompletedHandler PingCompletedEvent;

        private readonly ICoroutineService coroutineService;
        private readonly string pingURL;
        private readonly int timeOut;
        /// <summary>
        /// Context of the running ping, so Dispose can stop it.
        /// </summary>
        private readonly object context = new object();

        private bool isBusy;
        private bool hasConnection;
        private bool hasRetrievedServerTime;
        private double serverTime;
        /// <summary>
        /// Time.realtimeSinceStartup when serverTime arrived, so TimeNow can move on from it.
        /// </summary>
        private float serverTimeReceivedAt;
        private bool disposed;

        public bool IsBusy { get { return isBusy; } }
        public double ServerTime { get { return serverTime; } }
        public bool HasConnection { get { return hasConnection; } }
        public bool HasRetrievedServerTime { get { return hasRetrievedServerTime; } }

        /// <summary>
        /// The last server time plus the real time since it arrived; the device's clock until a
        /// server time has been retrieved.
        /// </summary>
        public double TimeNow {
            get {
                if (!hasRetrievedServerTime) {
                    return DateTime.UtcNow.DateTimeToUnixTimeStamp();
                }
                return serverTime + (Time.realtimeSinceStartup - serverTimeReceivedAt);
            }
        }

        /// <param name="timeOut">Seconds a ping may take; 0 for no limit.</param>
        public PingServer(ICoroutineService coroutineService, string pingURL, int timeOut) {
            this.coroutineService = coroutineService;
            this.pingURL = pingURL;
            this.timeOut = timeOut;
        }

        /// <summary>
        /// A call while a ping is running starts no other; the running one's result answers it.
        /// </summary>
        public void Ping() {
            if (isBusy || disposed) {
                return;
            }
            isBusy = true;
            coroutineService.StartCoroutine(PerformPing(), context, GetType().Name);
        }

        IEnumerator PerformPing() {
            using (var www = UnityWebRequest.Get(pingURL)) {
                www.timeout = timeOut;
                yield return www.SendWebRequest();

                bool success = string.IsNullOrEmpty(www.error);
                double time;
                if (success && double.TryParse((www.downloadHandler.text ?? "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out time)) {
                    serverTime = time;
                    serverTimeReceivedAt = Time.realtimeSinceStartup;
                    hasRetrievedServerTime = true;
                }
                CompletePing(success);
            }
        }

        void CompletePing(bool success) {
            isBusy = false;
            bool statusChanged = hasConnection != success;
            hasConnection = success;

            if (statusChanged && ConnectionStatusChangedEvent != null) {
                ConnectionStatusChangedEvent(this, hasConnection);
            }
            if (PingCompletedEvent != null) {
                PingCompletedEvent(this, success, serverTime);
            }
        }

        /// <summary>
        /// Stops a running ping without completing it; later pings are ignored.
        /// </summary>
        public void Dispose() {
            disposed = true;
            isBusy = false;
            coroutineService.StopContext(context);
        }
    }
}
