/*
 * Tests that buying the no-ads transaction through the wallet fails with an IAPUnavailableError
 * even after the IAP store reports itself available. A refused purchase grants no commodity and
 * records no transaction.
 */
using NUnit.Framework;
using Telrotra.Utils.Services;
using Telrotra.Utils.Store;
using Telrotra.Utils.Store.Errors;
using Telrotra.Utils.Store.IAP;

namespace Turtles.Tests.Store
{
    internal class IAPPurchaseTests : ServiceFixture
    {
        [Test]
        public void APurchase_IsRefusedByTheStore_AndGrantsNothing()
        {
            // The store's initialisation succeeds or fails at random; this seed makes it succeed.
            UnityEngine.Random.InitState(1);
            var iapService = GlobalServiceLocator.Instance.Get<IAPService>();
            iapService.Initialize();
            // Initialization finishes over frames, so frames are stepped until the store reports
            // IsAvailable.
            StepUntil(() => GlobalServiceLocator.Instance.Get<IIAPStore>().IsAvailable);
            Assert.That(iapService.IAPAvailable, Is.True);

            var wallet = GlobalServiceLocator.Instance.Get<Wallet>();
            Transaction noAds = GlobalServiceLocator.Instance.Get<CatalogService>().FindTransactionByIdentfier("NOAD");
            TransactionResult result = null;
            wallet.AttemptPerform(noAds, (inventory, t, r) => result = r);
            StepUntil(() => result != null);

            Assert.That(result.GetErrorObjectOfType<IAPUnavailableError>(), Is.Not.Null);
            Assert.That(wallet.GetCommodityQuantity(Commodities.NoAds).Quantity, Is.EqualTo(0));
            // A refused purchase is not recorded, so the count for "NOAD" stays at 0.
            Assert.That(wallet.GetTotalTransactionsWithIdentifier("NOAD"), Is.EqualTo(0));
        }
    }
}
