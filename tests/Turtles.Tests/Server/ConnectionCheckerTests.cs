/*
 * Tests that ConnectionChecker reports through its callback after pinging the fixture's local
 * server. While the server answers 404, the check fails with a no-connection error. Once "/ping"
 * returns a number, the check succeeds, and the ping server records the connection and that number
 * as server time.
 */
using NUnit.Framework;
using Telrotra.Utils.ErrorHandling;
using Telrotra.Utils.Server;
using Telrotra.Utils.Services;

namespace Turtles.Tests.Server
{
    internal class ConnectionCheckerTests : ServiceFixture
    {
        [Test]
        public void ACheck_PingsTheServer_AndFailsWithNoConnectionUntilItAnswers()
        {
            var locator = GlobalServiceLocator.Instance;
            var pingServer = locator.Get<IPingServer>();
            var checker = new ConnectionChecker(locator.Get<CoroutineService>(), pingServer, null, 10f);

            Error error = null;
            bool? success = null;
            checker.CheckConnection((s, e) => { success = s; error = e; });
            // The check completes over later frames, so frames are stepped until the callback has
            // set success.
            StepUntil(() => success.HasValue);
            Assert.That(success, Is.False);
            Assert.That(error.ErrorType, Is.EqualTo(Errors.NO_INTERNET_CONNECTION));
            Assert.That(pingServer.HasConnection, Is.False);

            Server.Serve("/ping", "1700000000");
            // Reset so that the next StepUntil waits for the second callback rather than seeing
            // the first result.
            success = null;
            checker.CheckConnection((s, e) => { success = s; error = e; });
            StepUntil(() => success.HasValue);
            Assert.That(success, Is.True);
            Assert.That(error, Is.Null);
            Assert.That(pingServer.HasConnection, Is.True);
            Assert.That(pingServer.ServerTime, Is.EqualTo(1700000000d));
        }
    }
}
