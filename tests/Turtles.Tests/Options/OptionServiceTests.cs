/*
 * Checks that OptionService keeps changed options across a restart of the services. The test sets
 * sensitivity, inverted Y and quality, restarts the fixture, and reads them back from a new
 * service instance.
 */
using NUnit.Framework;
using Telrotra.Utils.Options;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles.Tests.Options
{
    internal class OptionServiceTests : ServiceFixture
    {
        [Test]
        public void ChangedOptions_AreReadBackAfterARestart()
        {
            var options = GlobalServiceLocator.Instance.Get<OptionService>();
            Assert.That(options.Get<Sensitivity>().Value, Is.EqualTo(0.5f));
            options.Get<Sensitivity>().Value = 0.8f;
            options.Get<InvertY>().Value = true;
            options.Get<Quality>().Value = "Low";
            // Setting Quality to "Low" applies quality level 1 immediately.
            Assert.That(QualitySettings.GetQualityLevel(), Is.EqualTo(1));

            Restart();
            // The level is changed between the restart and the next fetch of the service. The
            // final check shows that getting the new service and its options puts the stored "Low"
            // level back.
            QualitySettings.SetQualityLevel(3);
            var next = GlobalServiceLocator.Instance.Get<OptionService>();
            Assert.That(next, Is.Not.SameAs(options));
            Assert.That(next.Get<Sensitivity>().Value, Is.EqualTo(0.8f));
            Assert.That(next.Get<InvertY>().Value, Is.True);
            Assert.That(next.Get<Quality>().Value, Is.EqualTo("Low"));
            Assert.That(QualitySettings.GetQualityLevel(), Is.EqualTo(1));
        }
    }
}
