/*
 * Declares the built-in commodity types and finds every commodity type by reflection.
 * GetAvailableTypes collects the public static readonly fields of the types Reflect.AllTypesFrom
 * returns for ICommodities. The lookups by name and by tag and the JSON helper all call it, so
 * each call repeats the reflection scan. Constructing the static fields registers their tags in
 * CommodityType's shared tag table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Telrotra.Utils.Reflection;

namespace Telrotra.Utils.Store
{
    public class Commodities : ICommodities
    {
        public static readonly CommodityType SoftCurrency = new CommodityType("softcurrency", Tags.ExposeInDebugMenuTag, Tags.PickupTag);
        public static readonly CommodityType HardCurrency = new CommodityType("hardcurrency", Tags.ExposeInDebugMenuTag, Tags.PickupTag);
        public static readonly CommodityType NoAds = new CommodityType("noad", Tags.ExposeInDebugMenuTag);
        public static readonly CommodityType Life = new CommodityType("life", Tags.ExposeInDebugMenuTag);

        /// <summary>
        /// Every public static readonly field on those types must hold a CommodityType, or the cast
        /// throws InvalidCastException. GetValue(null) reads the static value, which also runs the
        /// declaring type's static initialization.
        /// </summary>
        public static List<CommodityType> GetAvailableTypes()
        {
            return Reflect
                .AllTypesFrom(typeof(ICommodities))
                .Select(type => new
                {
                    type = type,
                    fields = type.GetFields(BindingFlags.Static | BindingFlags.Public)
                        .Where(f => f.IsInitOnly)
                })
                .Select(a => a.fields.Select(k => (CommodityType)k.GetValue(null)))
                .SelectMany(o => o)
                .ToList();
        }

        /// <summary>
        /// Linear search by exact identifier. A miss returns a placeholder named "null" with
        /// success false, and building that placeholder also adds a "null" entry with no tags to
        /// the shared tag table.
        /// </summary>
        public static CommodityType GetCommodityTypeByName(string commodityName, out bool success)
        {
            List<CommodityType> availableTypes = GetAvailableTypes();

            for (int i = 0; i < availableTypes.Count; i++)
            {
                if (availableTypes[i].Identifier == commodityName)
                {
                    success = true;
                    return availableTypes[i];
                }
            }

            success = false;
            return new CommodityType("null");
        }

        /// <summary>
        /// Lazy iterator: the reflection scan runs when enumeration starts, not when the method is
        /// called.
        /// </summary>
        public static IEnumerable<CommodityType> GetCommodityTypesByTag(Tag tag)
        {
            foreach (CommodityType commodityType in GetAvailableTypes())
            {
                if (commodityType.Tags.Contains(tag))
                {
                    yield return commodityType;
                }
            }
        }

        /// <summary>
        /// Builds a json schema enum fragment listing the identifiers of all available commodities.
        /// </summary>
        /// <returns></returns>
        public static string GenerateJSONEnum()
        {
            StringBuilder sb = new StringBuilder();

            List<CommodityType> commodities = GetAvailableTypes();
            
            sb.Append("\"enum\" :\n");
            sb.Append("[\n");
            for (int i = 0; i < commodities.Count; i++)
            {
                CommodityType commodity = commodities[i];

                //enum values are always strings by default
                sb.Append("\"" + commodity.Identifier + "\"");

                if (i < commodities.Count - 1)
                {
                    sb.Append(",");
                }

                sb.Append("\n");
            }
            sb.Append("],\n");
            // Needs at least one commodity, since the first one becomes the default. With
            // identifiers a and b the result reads "enum" : [ "a", "b" ], "default": "a", spread
            // over lines.
            sb.Append("\"default\": \"" + commodities[0].Identifier + "\"");

            return sb.ToString();
        }
    }
}
