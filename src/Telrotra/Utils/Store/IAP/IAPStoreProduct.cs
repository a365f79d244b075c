/*
 * Describes one store product. Its identifier and consumable flag are fixed at construction, while
 * its price reads "?" until a store calls UpdatePrice with a display string.
 */
namespace Telrotra.Utils.Store.IAP
{
    public class IAPStoreProduct
    {
        string price = "?";

        bool isConsumable;
        string storeIdentifier;

        public bool IsConsumable { get => isConsumable; }
        public string StoreIdentifier { get => storeIdentifier; }
        public string Price { get => price; }

        public IAPStoreProduct(bool isConsumable, string storeIdentifier)
        {
            this.isConsumable = isConsumable;
            this.storeIdentifier = storeIdentifier;
        }

        public void UpdatePrice(string price)
        {
            this.price = price;
        }

    }
}
