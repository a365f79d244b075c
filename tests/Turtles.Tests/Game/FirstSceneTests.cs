using System.Linq;
using com.adobe.mobile;
using NUnit.Framework;
using Player;
using Telrotra.Utils.Reflection;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// The start. The Player's first scene holds the game's root objects: InitializingApplication starts
    /// the analytics session, and the FlowLayerStack reaches the locator, which starts every bootstrap service.
    /// </summary>
    internal class FirstSceneTests : EngineFixture
    {
        [Test]
        public void TheFirstScene_TracksTheSessionStart_AndStartsTheBootstrapServices()
        {
            FirstScene.Load();
            Engine.Step(3);

            // The tutorial's first step is tracked by NUFScopedService a frame after it started with the others.
            Assert.That(ADBMobile.Calls.Select(c => c.ToString()), Has.Member("TrackAction SessionStart").And.Member("TrackState FIRST_PIZZA_PARTY_STATE"));
            var bootstrapServices = Reflect.AllTypesFrom(typeof(IBootstrapService), new[] { typeof(InitializingApplication).Assembly }, includeInterfaces: false, includeAbstract: false)
                .Where(t => t != typeof(WebAPIService));
            Assert.That(GlobalServiceLocator.Instance.InstantiatedServices.Select(s => s.Key), Is.SupersetOf(bootstrapServices));
        }
    }
}
