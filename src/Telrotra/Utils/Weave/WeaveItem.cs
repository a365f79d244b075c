/*
 * Defines the known item type names and a serializable item that pairs a type name with a
 * quantity. GetAvailableTypes finds the type names by reflection over ItemType's public constants,
 * which the ConstantTag attribute on WeaveItem refers to. Items of the same type merge through
 * Aggregate, and equality and hashing use only the type name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Telrotra.Utils.Attributes;
using Telrotra.Utils.Logging;

using UnityEngine;

namespace Telrotra.Utils.Weave
{
    public class ItemType {
        public const string WEAVE_COIN = "weaveCoin";

        public static List<string> GetAvailableTypes()
        {
            List<string> availableTypes = new List<string>();

            List<FieldInfo> fields = new List<FieldInfo>(typeof(ItemType).GetFields(BindingFlags.Static | BindingFlags.Public));
            // IsLiteral is true only for const fields, so static readonly fields are skipped; each
            // const must be a string because its value is cast to string. With only WEAVE_COIN
            // declared, the result is ["weaveCoin"].
            foreach (var fieldInfo in fields)
            {
                if (fieldInfo.IsLiteral)
                {
                    availableTypes.Add((string)fieldInfo.GetValue(null));
                }
            }

            return availableTypes;
        }
    }

    [Serializable]
    public struct WeaveItem
    {
        [ConstantTag(typeof(string), typeof(ItemType))]
        [SerializeField]
        private string itemType;
        public string ItemType
        {
            get
            {
                return itemType;
            }
        }

        [SerializeField]
        private int quantity;
        public int Quantity
        {
            get
            {
                return quantity;
            }
        }

        public WeaveItem(string itemType, int quantity)
        {
            this.itemType = itemType;
            this.quantity = quantity;
        }

        /// <summary>
        /// Because this is a struct, only the copy it is called on changes: (weaveCoin, 3)
        /// aggregated with (weaveCoin, 2) becomes 5. A mismatched type logs an error and leaves the
        /// quantity unchanged.
        /// </summary>
        public void Aggregate(WeaveItem item)
        {
            if(item.ItemType == itemType)
            {
                quantity += item.quantity;
            }
            else
            {
                LogUtil.Error(LogArea.System, this, "Attempting to aggregate WeaveItem with non-matching type "+ item.ItemType);
            }
        }

        public override string ToString()
        {
            return String.Format("[WeaveItem: ItemType={0}, Quantity={1}]", ItemType, Quantity);
        }

        /// <summary>
        /// Quantity is ignored, so (weaveCoin, 3) equals (weaveCoin, 7); GetHashCode agrees by
        /// hashing only the type name.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(!(obj is WeaveItem))
            {
                return false;
            }

            return ((WeaveItem)obj).ItemType == itemType;
        }

        public override int GetHashCode()
        {
            return itemType.GetHashCode();
        }
    }
}
