/*
 * Tests of the local data store, run in edit mode with an empty data folder for each test. Packets
 * that are written and saved are read back by a new manager after the locator is disposed. Rules
 * saved in a packet are rebuilt into a RulesService. The third argument of the getters decides
 * whether a default is stored. A packet opened as secure holds its numbers as SecureDouble.
 */
using System;
using System.IO;
using System.Linq;
using NUnit.Framework;
using Telrotra.Utils.Config;
using Telrotra.Utils.Data;
using Telrotra.Utils.MemoryScramble;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles.Tests.Data
{
    public class LocalDataManagerTests : EngineFixture
    {
        protected override bool StartsInPlayMode => false;

        [Test]
        public void SavedPackets_AreReadBackByANewManager_AfterTheLocatorIsDisposed()
        {
            var manager = GlobalServiceLocator.Instance.Get<LocalDataManager>();
            DataPacket packet = manager.GetDataPacket("slot 1/progress");
            // Asking for the same name twice gives the same packet instance.
            Assert.That(manager.GetDataPacket("slot 1/progress"), Is.SameAs(packet));

            packet.Set("coins", 12);
            packet.Set("speed", 0.1f);
            packet.Set("name", "Leo");
            packet.Set("tutorialDone", true);
            // Between them, the values cover int, float, string, bool, int and string arrays, a
            // nested container and a container array.
            packet.Set("date", new[] { 2024, 5, 17 });
            packet.Set("levels", new[] { "sewer", "roof" });
            packet.GetDataContainer("level1").Set("stars", 3);
            var pizza = new DataContainer();
            pizza.Set("snippets", new[] { true, false });
            packet.Set("coupons", new[] { pizza, new DataContainer() });
            // The second packet makes the save write two files, one for each packet, which the
            // next assert counts.
            manager.GetDataPacket("settings").Set("volume", 0.5);
            manager.Save();

            Assert.That(Directory.GetFiles(Path.Combine(DataFolder, "Data")), Has.Length.EqualTo(2));

            DisposeLocator();
            var next = GlobalServiceLocator.Instance.Get<LocalDataManager>();
            Assert.That(next, Is.Not.SameAs(manager));
            DataPacket read = next.GetDataPacket("slot 1/progress");

            // After the reload, the int is held as a SecureDouble, yet GetInt below still gives
            // 12.
            Assert.That(read.GetObject("coins"), Is.InstanceOf<SecureDouble>());
            Assert.That(read.GetInt("coins"), Is.EqualTo(12));
            // The float is compared exactly, so the round trip must keep 0.1f unchanged.
            Assert.That(read.GetFloat("speed"), Is.EqualTo(0.1f));
            Assert.That(read.GetString("name"), Is.EqualTo("Leo"));
            Assert.That(read.GetBool("tutorialDone"), Is.True);
            Assert.That(read.GetIntArray("date"), Is.EqualTo(new[] { 2024, 5, 17 }));
            Assert.That(read.GetStringArray("levels"), Is.EqualTo(new[] { "sewer", "roof" }));
            Assert.That(read.GetDataContainer("level1", null, false).GetInt("stars"), Is.EqualTo(3));
            DataContainer[] coupons = read.GetDataContainerArray("coupons", null, false);
            Assert.That(coupons, Has.Length.EqualTo(2));
            Assert.That(coupons[0].GetBoolArray("snippets", null, false), Is.EqualTo(new[] { true, false }));
            Assert.That(next.GetDataPacket("settings").GetDouble("volume", 0), Is.EqualTo(0.5));
        }

        [Test]
        public void FetchedRules_ReadAsNumbers_AfterARestart()
        {
            // As RulesService saves a server response and RulesServiceFactory builds it again.
            var manager = GlobalServiceLocator.Instance.Get<LocalDataManager>();
            // Passing true opens the packet as secure, as the last test shows for numbers.
            DataPacket rulesData = manager.GetDataPacket("rulesData", true);
            DataContainer response = DataContainerJSONSerializer.Deserialize(
                "{ \"data\": [ { \"key\": \"coinPrice\", \"value\": 2.5, \"tags\": [\"transaction\"], \"start\": null } ] }");
            rulesData.Set("rules", response.GetDataContainerArray("data", null, false));
            manager.Save(rulesData);

            DisposeLocator();
            var next = GlobalServiceLocator.Instance.Get<LocalDataManager>();
            // The RulesService is built straight from the reloaded packet and manager. The string
            // is empty and the other arguments are null.
            var rules = new RulesService("", null, next.GetDataPacket("rulesData", true), next, null);

            Rule rule = rules.GetRulesWithAnyTags("transaction").Single();
            Assert.That(rule.Key, Is.EqualTo("coinPrice"));
            Assert.That(rule.DoubleValue, Is.EqualTo(2.5));
            // The same 2.5 read as an int gives 2.
            Assert.That(rule.IntValue, Is.EqualTo(2));
            Assert.That(rule.StartDate, Is.EqualTo(DateTime.MinValue));
        }

        [Test]
        public void TheThirdBool_StoresTheDefaultUnderAMissingKey()
        {
            DataPacket packet = GlobalServiceLocator.Instance.Get<LocalDataManager>().GetDataPacket("rules");

            Assert.That(packet.GetDataContainer("meta", null, false), Is.Null);
            var notStored = new DataContainer();
            // With false, the default passed in is returned as is, and the key is still not
            // stored.
            Assert.That(packet.GetDataContainer("meta", notStored, false), Is.SameAs(notStored));
            Assert.That(packet.ContainsKey("meta"), Is.False);

            // With true, a container is created and stored even though the default is null.
            DataContainer created = packet.GetDataContainer("hangout", null, true);
            Assert.That(created, Is.Not.Null);
            Assert.That(packet.GetDataContainer("hangout", new DataContainer(), false), Is.SameAs(created));

            // The array passed in is stored itself: the next read returns the very same instance.
            bool[] snippets = packet.GetBoolArray("snippets", new bool[16], true);
            Assert.That(packet.GetBoolArray("snippets", null, false), Is.SameAs(snippets));
            // A null default with true stores an empty array under the key.
            Assert.That(packet.GetDataContainerArray("list", null, true), Is.Empty);
            // Only the three keys asked for with true exist; "meta" was never stored.
            Assert.That(packet.GetKeys(), Is.EquivalentTo(new[] { "hangout", "snippets", "list" }));
        }

        [Test]
        public void ASecurePacket_KeepsItsNumbersAsSecureDouble()
        {
            var manager = GlobalServiceLocator.Instance.Get<LocalDataManager>();
            DataPacket plain = manager.GetDataPacket("CURRENCY_DATA");
            plain.Set("COINS_AMOUNT", 7);
            plain.GetDataContainer("bank").Set("KEYS_AMOUNT", 2);
            // Opened without the secure flag, the number stays a plain int.
            Assert.That(plain.GetObject("COINS_AMOUNT"), Is.EqualTo(7));

            // Reopening the same name as secure returns the same packet. Its numbers, including
            // those in the nested container, are then SecureDouble, as are numbers set afterwards.
            DataPacket secure = manager.GetDataPacket("CURRENCY_DATA", true);
            secure.Set("COUPONPIECE_AMOUNT", 3);

            Assert.That(secure, Is.SameAs(plain));
            Assert.That(secure.GetObject("COINS_AMOUNT"), Is.InstanceOf<SecureDouble>());
            Assert.That(secure.GetObject("COUPONPIECE_AMOUNT"), Is.InstanceOf<SecureDouble>());
            Assert.That(secure.GetDataContainer("bank").GetObject("KEYS_AMOUNT"), Is.InstanceOf<SecureDouble>());
            // Values stay readable as ints: 7 + 3 = 10.
            Assert.That(secure.GetInt("COINS_AMOUNT") + secure.GetInt("COUPONPIECE_AMOUNT"), Is.EqualTo(10));
        }
    }
}
