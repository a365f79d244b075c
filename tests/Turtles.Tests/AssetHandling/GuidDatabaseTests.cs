/*
 * Checks GUID lookup against the database asset that Resources loads under the manager's resource
 * name. Entries added to it resolve to an asset or to a type, and a GUID with no entry gives null.
 * The fixture stays in edit mode.
 */
using NUnit.Framework;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Config;
using Telrotra.Utils.Extensions;
using UnityEngine;

namespace Turtles.Tests.AssetHandling
{
    public class GuidDatabaseTests : EngineFixture
    {
        private const string ASSET_GUID = "5a3c0e9d1b7f4e2a8c6d0f1e2b3a4c5d";
        private const string SCRIPT_GUID = "9e8d7c6b5a4f3e2d1c0b9a8f7e6d5c4b";

        protected override bool StartsInPlayMode => false;

        [Test]
        public void AGuid_ResolvesThroughTheShippedDatabase_AndAnUnknownOneGivesNull()
        {
            // Entries as the editor adds them to the shipped database: an asset's Resources path,
            // a script's type names.
            var database = Resources.Load<GuidDatabaseObject>(GuidDatabaseManager.DATABASE_RESOURCE_NAME);
            // An asset entry lists a Resources path.
            database.Assets.Add(new GuidDatabaseObject.Asset(ASSET_GUID, new[] { "ConfigDataJSON" }));
            // A script entry lists a type's full name instead of a path.
            database.Assets.Add(new GuidDatabaseObject.Asset(SCRIPT_GUID, new[] { typeof(RulesService).FullName }));

            // Loading through the GUID must give the very instance a direct Resources load
            // returns.
            Assert.That(ASSET_GUID.LoadGUID<ConfigDataJSON>(), Is.SameAs(Resources.Load<ConfigDataJSON>("ConfigDataJSON")));
            Assert.That(ASSET_GUID.LoadGUIDIfAvailable<ScriptableObject>(), Is.InstanceOf<ConfigDataJSON>());
            Assert.That(GuidDatabaseManager.Instance.MapGUIDToType(SCRIPT_GUID), Is.EqualTo(typeof(RulesService)));
            // A GUID whose entry holds an asset path maps to no types: the result is empty, not
            // null.
            Assert.That(GuidDatabaseManager.Instance.MapGUIDToTypes(ASSET_GUID), Is.Empty);

            // Only a GUID with no entry at all gives null, both here and for the type lookup
            // below.
            Assert.That("00000000000000000000000000000000".LoadGUIDIfAvailable<ConfigDataJSON>(), Is.Null);
            Assert.That(GuidDatabaseManager.Instance.MapGUIDToTypes("00000000000000000000000000000000"), Is.Null);
        }
    }
}
