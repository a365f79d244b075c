using NUnit.Framework;
using Telrotra.Utils.Services;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Job 11: hangout customisation. A first run starts with every spot locked, and a spot
    /// unlocked with a key stays unlocked on the device.
    /// </summary>
    internal class CustomizableHangoutServiceTests : EngineFixture
    {
        [Test]
        public void AFirstRunHasEverySpotLocked_AndAnUnlockIsKeptAfterARestart()
        {
            var hangout = GlobalServiceLocator.Instance.Get<CustomizableHangoutService>();
            Assert.That(hangout, Is.Not.Null, "a first run, with nothing saved, builds the service");
            Assert.That(hangout.IsUnlocked(HangoutCustomizableLocations.LOCATION_06), Is.False);

            hangout.UnlockCustomizable(HangoutCustomizableLocations.LOCATION_06);

            DisposeLocator();
            var next = GlobalServiceLocator.Instance.Get<CustomizableHangoutService>();
            Assert.That(next, Is.Not.SameAs(hangout));
            Assert.That(next.IsUnlocked(HangoutCustomizableLocations.LOCATION_06), Is.True);
            Assert.That(next.IsUnlocked(HangoutCustomizableLocations.LOCATION_01), Is.False);
            Assert.That(next.AreAllCustomizablesUnlocked(), Is.False);
        }
    }
}
