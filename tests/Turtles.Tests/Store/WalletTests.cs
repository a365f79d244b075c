/*
 * Tests wallet transactions taken from the catalog: paying the cost, granting the benefit, and
 * refusing when the balance is short. It also checks that quantities survive a Restart, which
 * builds new services that read the saved state. Perform wraps the callback-based AttemptPerform
 * by stepping frames until a result arrives.
 */
using NUnit.Framework;
using Telrotra.Utils.Services;
using Telrotra.Utils.Store;
using Telrotra.Utils.Store.Errors;

namespace Turtles.Tests.Store
{
    internal class WalletTests : ServiceFixture
    {
        [Test]
        public void ATransaction_PaysItsCost_GrantsItsBenefit_AndIsKeptAfterARestart()
        {
            var wallet = GlobalServiceLocator.Instance.Get<Wallet>();
            Transaction pack = GlobalServiceLocator.Instance.Get<CatalogService>().FindTransactionByIdentfier("HARDCURRENCY_PACK");
            // 150 soft currency covers one pack costing 100, leaving 50 so that the second attempt
            // falls short.
            wallet.AddCommodityQuantity(Commodities.SoftCurrency, 150);

            Assert.That(Perform(wallet, pack).HasErrors, Is.False);
            // 150 - 100 = 50.
            Assert.That(wallet.GetCommodityQuantity(Commodities.SoftCurrency).Quantity, Is.EqualTo(50));
            Assert.That(wallet.GetCommodityQuantity(Commodities.HardCurrency).Quantity, Is.EqualTo(1));

            // 50 left of the 100 it costs: refused, and nothing is paid or granted.
            TransactionResult refused = Perform(wallet, pack);
            Assert.That(refused.GetErrorObjectOfType<NotEnoughCommodityError>(), Is.Not.Null);
            Assert.That(wallet.GetCommodityQuantity(Commodities.HardCurrency).Quantity, Is.EqualTo(1));

            Restart();
            var next = GlobalServiceLocator.Instance.Get<Wallet>();
            // Restart disposes the locator, so this is a new Wallet. It must load 50 soft and 1
            // hard currency from what the old one saved.
            Assert.That(next, Is.Not.SameAs(wallet));
            Assert.That(next.GetCommodityQuantity(Commodities.SoftCurrency).Quantity, Is.EqualTo(50));
            Assert.That(next.GetCommodityQuantity(Commodities.HardCurrency).Quantity, Is.EqualTo(1));
        }

        /// <summary>
        /// Returns only after the callback has fired, so the result is never null. This means a
        /// transaction that never completes makes the test hang rather than fail.
        /// </summary>
        private static TransactionResult Perform(Wallet wallet, Transaction transaction)
        {
            TransactionResult result = null;
            wallet.AttemptPerform(transaction, (inventory, t, r) => result = r);
            StepUntil(() => result != null);
            return result;
        }
    }
}
