/*
 * Value type that identifies a commodity by a non-empty string, with tags kept in a static table
 * shared by all instances. Each constructor call merges its tags into that identifier's list
 * without duplicates, so new CommodityType("life", A) followed by new CommodityType("life", B)
 * leaves life tagged A and B. Equality and hashing use only the identifier.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Parsing.JSON;
using Telrotra.Utils.Serialization;

namespace Telrotra.Utils.Store
{
    public struct CommodityType
    {
        public string Identifier { get { return this.identifier; } }
        /// <summary>
        /// Tags and HasTag read the shared table, so they throw for an identifier that never went
        /// through the constructor.
        /// </summary>
        public IEnumerable<Tag> Tags { get { return tagLookup[Identifier]; } }

        [JsonSerializeField]
        [DataTag("commodityIdentifier")]
        private readonly string identifier;

        /// <summary>
        /// Static, so registered tags outlive the instances that registered them.
        /// </summary>
        private static Dictionary<string, List<Tag>> tagLookup = new Dictionary<string, List<Tag>>();

        public CommodityType(string identifier, params Tag[] tags)
        {
            if (String.IsNullOrEmpty(identifier)) { throw new ArgumentNullException("identifier cannot be null or empty."); }

            this.identifier = identifier;

            AddUnique(identifier, tags);
        }

        private void AddUnique(string identifier, Tag[] tags)
        {
            if (!tagLookup.ContainsKey(identifier)) { tagLookup.Add(identifier, new List<Tag>()); }

            foreach (Tag tag in tags)
            {
                if (!tagLookup[identifier].Contains(tag)) { tagLookup[identifier].Add(tag); }
            }
        }

        public bool HasTag(Tag tag)
        {
            return tagLookup[Identifier].Contains(tag);
        }

        public override int GetHashCode()
        {
            return identifier.GetHashCode();
        }

        public override string ToString()
        {
            return String.Format("[Commodity] {0}", identifier);
        }

        public override bool Equals(object obj)
        {
            return obj is CommodityType && this == (CommodityType)obj;
        }

        public static bool operator ==(CommodityType a, CommodityType b)
        {
            return a.identifier == b.identifier;
        }

        public static bool operator !=(CommodityType a, CommodityType b)
        {
            return !(a == b);
        }
    }
}
