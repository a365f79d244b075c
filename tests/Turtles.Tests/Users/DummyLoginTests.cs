/*
 * Tests the dummy login service, which is one instance whether it is reached through
 * DummyUserService.LoginService or through the locator. While the fixture's ping path answers 404,
 * login fails with a no-connection error and no user is cached. Once the path is served, login
 * succeeds and the user service keeps the local user "You".
 */
using NUnit.Framework;
using Telrotra.Utils.ErrorHandling;
using Telrotra.Utils.Services;
using Telrotra.Utils.Users;

namespace Turtles.Tests.Users
{
    internal class DummyLoginTests : ServiceFixture
    {
        [Test]
        public void Login_NeedsTheServer_ThenLogsInTheLocalUser_WhomTheUserServiceKeeps()
        {
            var users = GlobalServiceLocator.Instance.Get<DummyUserService>();
            ILoginService login = users.LoginService;
            Assert.That(login, Is.SameAs(GlobalServiceLocator.Instance.Get<DummyLoginService>()));

            // The ping server does not answer: no connection, no login.
            RequestError error = null;
            bool? success = null;
            login.Login((s, silent, e, data) => { success = s; error = e; });
            StepUntil(() => success.HasValue);
            Assert.That(success, Is.False);
            Assert.That(error.ErrorType, Is.EqualTo(Errors.NO_INTERNET_CONNECTION));
            Assert.That(users.GetCachedCurrentUser(), Is.Null);

            Server.Serve("/ping", "1700000000");
            // Reset so that StepUntil waits for the second callback instead of the first result.
            success = null;
            // Only success is captured this time, so error keeps its value from the failed
            // attempt.
            login.Login((s, silent, e, data) => success = s);
            StepUntil(() => success.HasValue);
            Assert.That(success, Is.True);
            Assert.That(login.IsLoggedIn, Is.True);
            Assert.That(users.GetCachedCurrentUser().ID, Is.EqualTo("You"));
        }
    }
}
