/*
 * Cost paid through an in-app purchase, holding the consumable flag and the store product
 * identifiers for iOS and Android, all JSON-serialized.
 */
using System;
using Telrotra.Utils.Parsing.JSON;

namespace Telrotra.Utils.Store
{
	public class IAPCost : ICost
	{
        [JsonSerializeField]
        private bool isConsumable;

        [JsonSerializeField]
        private string iosStoreIdentifier;

        [JsonSerializeField]
        private string androidStoreIdentifier;

        public bool IsConsumable
        {
            get { return isConsumable; }
        }

        public string IosStoreIdentifier
        {
            get { return iosStoreIdentifier; }
        }

        public string AndroidStoreIdentifier
        {
            get { return androidStoreIdentifier; }
        }

        /// <summary>
        /// Returns the Android identifier on every platform; IAPCostPayer passes this value to the
        /// purchase service.
        /// </summary>
        public string StoreIdentifier
        {
            get { return androidStoreIdentifier; }
        }

        /// <summary>
        /// Leaves both identifiers null until deserialization fills them.
        /// </summary>
        public IAPCost() { }

        public IAPCost(bool isConsumable, string iosStoreIdentifier, string androidStoreIdentifier)
        {
            // Null and empty identifiers are rejected alike.
            if (String.IsNullOrEmpty(iosStoreIdentifier)) { throw new ArgumentNullException("iosStoreIdentifier cannot be null."); }
            if (String.IsNullOrEmpty(androidStoreIdentifier)) { throw new ArgumentNullException("androidStoreIdentifier cannot be null."); }
            this.isConsumable = isConsumable;
            this.iosStoreIdentifier = iosStoreIdentifier;
            this.androidStoreIdentifier = androidStoreIdentifier;
        }
	}
}
