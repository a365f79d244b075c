/*
 * Tests the JSON parser. ToObject fills a class holding a list of commodity quantities from nested
 * objects, and JsonDecode returns a Hashtable only for well-formed text whose top level is an
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using NUnit.Framework;
using Telrotra.Utils.Parsing.JSON;
using Telrotra.Utils.Store;

namespace Turtles.Tests.Parsing
{
    public class JSONTests
    {
        /// <summary>
        /// A private nested class, so ToObject has to build and fill a type that is not public.
        /// </summary>
        private class Rewards
        {
            [UnityEngine.SerializeField]
            public List<CommodityQuantity> data;
        }

        [Test]
        public void ToObject_FillsPrivateJsonSerializeFields_ThroughDataTagKeysAndLists()
        {
            // The JSON keys (commodityType, commodityIdentifier, quantity) differ from the members
            // read below (Type, Identifier, Quantity), so the mapping comes from
            // CommodityQuantity's own declarations.
            var rewards = JSON.ToObject<Rewards>(
                "{ \"data\": [ { \"commodityType\": { \"commodityIdentifier\": \"coins\" }, \"quantity\": 2.5 }," +
                " { \"commodityType\": { \"commodityIdentifier\": \"keys\" }, \"quantity\": 1 } ] }");

            Assert.That(rewards.data, Has.Count.EqualTo(2));
            Assert.That(rewards.data[0].Type.Identifier, Is.EqualTo("coins"));
            Assert.That(rewards.data[0].Quantity, Is.EqualTo(2.5f));
            Assert.That(rewards.data[1].Type.Identifier, Is.EqualTo("keys"));
        }

        [Test]
        public void JsonDecode_GivesNoHashtable_ForANonObjectTopLevelOrMalformedText()
        {
            Assert.That(JSON.JsonDecode("[1, 2]") as Hashtable, Is.Null);
            Assert.That(JSON.JsonDecode("{ \"a\": "), Is.Null);

            var table = (Hashtable)JSON.JsonDecode("{ \"a\": 1, \"b\": [true, \"x\"] }");
            // Numbers decode as double, so 1 compares equal to 1d, and arrays become an ArrayList
            // holding mixed values.
            Assert.That(table["a"], Is.EqualTo(1d));
            Assert.That(table["b"], Is.EqualTo(new ArrayList { true, "x" }));
        }
    }
}
