/*
 * Treats an error as resolved when the PingServer fetched from the service locator reports a
 * connection at evaluation time.
 */
using Telrotra.Utils.Injection;
using Telrotra.Utils.Server;

namespace Telrotra.Utils.ErrorHandling
{
    public class NoConnectionPopupErrorResolutionChecker : IPopupErrorResolutionChecker
    {
        public bool EvaluateErrorResolved(Error error, IDependencyInjector serviceLocator)
        {
            return serviceLocator.Get<PingServer>().HasConnection;
        }
    }
}
