using System;
using System.IO;
using System.Reflection;
using NUnit.Framework;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles.Tests
{
    /// <summary>
    /// A fresh engine, no service locator and an empty TURTLES_DATA folder of its own per test;
    /// play mode on unless the fixture stays in edit mode.
    /// </summary>
    public abstract class EngineFixture
    {
        private string dataFolder;

        protected string DataFolder => dataFolder;

        /// <summary>
        /// False for fixtures whose tests start play mode themselves, or never.
        /// </summary>
        protected virtual bool StartsInPlayMode => true;

        [SetUp]
        public void SetUpEngine()
        {
            dataFolder = Path.Combine(Path.GetTempPath(), "turtles-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataFolder);
            Environment.SetEnvironmentVariable("TURTLES_DATA", dataFolder);

            Engine.Reset();
            DisposeLocator();
            if (StartsInPlayMode) Engine.Start();
        }

        [TearDown]
        public void TearDownEngine()
        {
            Engine.Reset();
            DisposeLocator();
            Environment.SetEnvironmentVariable("TURTLES_DATA", null);
            if (Directory.Exists(dataFolder)) Directory.Delete(dataFolder, true);
        }

        /// <summary>
        /// Disposes the existing locator, read from its field: reaching GlobalServiceLocator.Instance
        /// would build a new locator whenever the play mode differs from the existing one's, leaving
        /// that one undisposed. The next Instance is a new locator with new services.
        /// </summary>
        protected static void DisposeLocator()
        {
            FieldInfo field = typeof(GlobalServiceLocator).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
            (field.GetValue(null) as GlobalServiceLocator)?.Dispose();
        }
    }
}
