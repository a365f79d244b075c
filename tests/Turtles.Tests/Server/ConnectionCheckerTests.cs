using System;
using System.IO;
using System.Reflection;
using NUnit.Framework;
using Telrotra.Utils.Config;
using Telrotra.Utils.ErrorHandling;
using Telrotra.Utils.Server;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles.Tests.Server
{
    public class ConnectionCheckerTests
    {
        private string dataFolder;
        private LocalHttpServer server;

        [SetUp]
        public void SetUp()
        {
            dataFolder = Path.Combine(Path.GetTempPath(), "turtles-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataFolder);
            Environment.SetEnvironmentVariable("TURTLES_DATA", dataFolder);

            Engine.Reset();
            DisposeExistingLocator();
            Engine.Start();
            server = new LocalHttpServer();
        }

        [TearDown]
        public void TearDown()
        {
            server.Dispose();
            Engine.Reset();
            DisposeExistingLocator();
            Environment.SetEnvironmentVariable("TURTLES_DATA", null);
            if (Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
        }

        private static void DisposeExistingLocator()
        {
            FieldInfo field = typeof(GlobalServiceLocator).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
            (field.GetValue(null) as GlobalServiceLocator)?.Dispose();
        }

        [Test]
        public void ACheck_PingsTheServer_AndFailsWithNoConnectionUntilItAnswers()
        {
            var locator = GlobalServiceLocator.Instance;
            JsonUtility.FromJsonOverwrite("{ \"pingURL\": \"" + server.Url + "ping\" }",
                locator.Get<Configuration>().GetConfigurationData<ConfigDataPingServer>());
            var pingServer = locator.Get<IPingServer>();
            var checker = new ConnectionChecker(locator.Get<CoroutineService>(), pingServer, null, 10f);

            Error error = null;
            bool? success = null;
            checker.CheckConnection((s, e) => { success = s; error = e; });
            LocalHttpServer.StepUntil(() => success.HasValue);
            Assert.That(success, Is.False);
            Assert.That(error.ErrorType, Is.EqualTo(Errors.NO_INTERNET_CONNECTION));
            Assert.That(pingServer.HasConnection, Is.False);

            server.Serve("/ping", "1700000000");
            success = null;
            checker.CheckConnection((s, e) => { success = s; error = e; });
            LocalHttpServer.StepUntil(() => success.HasValue);
            Assert.That(success, Is.True);
            Assert.That(error, Is.Null);
            Assert.That(pingServer.HasConnection, Is.True);
            Assert.That(pingServer.ServerTime, Is.EqualTo(1700000000d));
        }
    }
}
