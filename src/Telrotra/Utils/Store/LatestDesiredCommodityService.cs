/*
 * Remembers the commodity quantity last marked as desired; until one is set, reading it stores and
 * returns 10 of the soft currency.
 */
using Telrotra.Utils.Data;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    public class LatestDesiredCommodityService : IService
    {
        CommodityQuantity? desiredCommodityQuantity = null;

		public CommodityQuantity DesiredCommodityQuantity
		{
			get
			{
                if (desiredCommodityQuantity == null)
					desiredCommodityQuantity = new CommodityQuantity(Commodities.SoftCurrency, 10);

				return (CommodityQuantity)desiredCommodityQuantity;
			}
			private set { desiredCommodityQuantity = value; }
		}

		/// <summary>
		/// Goes through the private setter, so this method is the only way callers change the
		/// value.
		/// </summary>
		public void SetDesiredCommodityQuantity(CommodityQuantity commodityQuantity)
		{
			DesiredCommodityQuantity = commodityQuantity;
		}
    }
}
