namespace Telrotra.Utils.Store
{
    /// <summary>
    /// Marks a class whose public static readonly CommodityType fields are available commodities.
    /// </summary>
    public interface ICommodities
    {
    }
}
