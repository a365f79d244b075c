/*
 * Declares a disposable service that pings a server for its time, with busy, connection and
 * time-retrieved flags; both callbacks pass the service instance, so one handler can serve several
 * servers.
 */
using Telrotra.Utils.Services;
using System;

namespace Telrotra.Utils.Server {
    public delegate void PingCompletedHandler (IPingServer instance, bool success, double serverTime);
    public delegate void ConnectionStatusChangedHandler ( IPingServer instance, bool hasConnection );

    /// <summary>
    /// A service for retrieving time from a server. 
    /// </summary>
    public interface IPingServer : IService, IDisposable {

        event ConnectionStatusChangedHandler ConnectionStatusChangedEvent;
        event PingCompletedHandler PingCompletedEvent;

        bool IsBusy { get; }
        double ServerTime { get; }
        double TimeNow { get; }
        bool HasConnection { get; }
        bool HasRetrievedServerTime { get; }

        void Ping();
    }
}
