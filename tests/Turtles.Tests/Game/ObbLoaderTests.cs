using NUnit.Framework;
using Telrotra.Utils.OBB;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// The boot scene's OBB loader. It puts its background up and asks the loader service
    /// for the expansion file; off Android the service neither fetches nor calls back, so the
    /// background stays, the next scene is not loaded, and the web view is not made by itself.
    /// </summary>
    internal class ObbLoaderTests : EngineFixture
    {
        [Test]
        public void OffAndroid_TheBackgroundStaysAndTheNextSceneIsNotLoaded()
        {
            Object.Instantiate(Resources.Load<GameObject>("Boot/ObbLoader"));
            Assert.That(GameObject.Find("ObbBackground(Clone)"), Is.Not.Null);

            Engine.Step(5 * 60);

            Assert.That(GameObject.Find("ObbBackground(Clone)"), Is.Not.Null);
            Assert.That(SceneManager.GetSceneByName("MainScene").isLoaded, Is.False);
            Assert.That(GlobalServiceLocator.Instance.Get<ObbLoaderService>().IsFinished, Is.False);
            Assert.That(GlobalServiceLocator.Instance.Get<WebdataService>().IsServiceReady, Is.False);
        }
    }
}
