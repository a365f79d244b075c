/*
 * Property attribute that marks a string field for a commodity dropdown, optionally filtered by
 * tag; HasTag tells a drawer whether tagFilter was supplied, since the parameterless constructor
 * still stores a default Tag.
 */
using UnityEngine;

namespace Telrotra.Utils.Store
{
    public class CommodityDropdownAttribute : PropertyAttribute
    {
        public readonly Tag tagFilter;
        public readonly bool HasTag;

        public CommodityDropdownAttribute()
        {
            tagFilter = new Tag();
            HasTag = false;
        }

        public CommodityDropdownAttribute(Tag tagFilter)
        {
            this.tagFilter = tagFilter;
            HasTag = true;
        }

        public CommodityDropdownAttribute(string tagFilter)
        {
            this.tagFilter = new Tag(tagFilter);
            HasTag = true;
        }
    }
}
