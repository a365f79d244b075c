/*
 * Asset that holds description settings for each commodity and answers localized name, description
 * and activation text for a commodity type or quantity. Every lookup goes through
 * PerformGetCommoditySettings, which scans the settings array and compares each entry's
 * CommodityName with the type's identifier. The first match wins, and a miss yields null rather
 * than an exception.
 */
using I2.Loc;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    public class CommodityDescriptionLibrary : ScriptableObject, IService
    {
        /// <summary>
        /// Filled in the inspector; order matters only when two entries name the same commodity.
        /// </summary>
        [SerializeField]
        private CommodityDescriptionSettings[] commoditySettings;
        
        /// <summary>
        /// Only the quantity's type is used; the amount is ignored.
        /// </summary>
        public string GetCommodityName(CommodityQuantity commodityQuantity)
        {
            CommodityDescriptionSettings commoditySetting = GetCommoditySettings(commodityQuantity.Type);
            return commoditySetting == null ? null : commoditySetting.Name;
        }

        public string GetCommodityName(CommodityType commodityType)
        {
            CommodityDescriptionSettings commoditySetting = GetCommoditySettings(commodityType);
            return commoditySetting == null ? null : commoditySetting.Name;
        }

        public string GetCommodityDescription(CommodityQuantity commodityQuantity)
        {
            return GetCommodityDescription(commodityQuantity.Type);
        }

        public string GetCommodityDescription(CommodityType commodityType)
        {
            CommodityDescriptionSettings commoditySetting = GetCommoditySettings(commodityType);
            return commoditySetting == null ? null : commoditySetting.Description;
        }

        public string GetCommodityActivation(CommodityQuantity commodityQuantity)
        {
            return GetCommodityActivation(commodityQuantity.Type);
        }

        public string GetCommodityActivation(CommodityType commodityType)
        {
            CommodityDescriptionSettings commoditySetting = GetCommoditySettings(commodityType);
            return commoditySetting == null ? null : commoditySetting.Activation;
        }

        private CommodityDescriptionSettings GetCommoditySettings(CommodityType commodityType)
        {
            return PerformGetCommoditySettings(commodityType);
        }

        private CommodityDescriptionSettings PerformGetCommoditySettings(CommodityType commodityType)
        {
            foreach (CommodityDescriptionSettings setting in commoditySettings)
            {
                // Plain string equality, so commodity names are case sensitive.
                if (setting.CommodityName == commodityType.Identifier) { return setting; }
            }

            return null;
        }
    }
}
