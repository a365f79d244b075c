using System.Collections.Generic;
using NUnit.Framework;
using Telrotra.Utils.Data;
using Telrotra.Utils.Services;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// The coin and key wallet. Rewards and spending reach the HUD's change events with the
    /// new total, and the wallet is kept on the device.
    /// </summary>
    internal class TurtleCurrencyServiceTests : EngineFixture
    {
        [Test]
        public void RewardsAndSpending_TellTheNewTotal_AndAreKeptAfterARestart()
        {
            var wallet = GlobalServiceLocator.Instance.Get<TurtleCurrencyService>();
            var coins = new List<int>();
            var keys = new List<int>();
            wallet.CoinsAmountChanged += coins.Add;
            wallet.KeysAmountChanged += keys.Add;

            // A won level with three new stars (8 coins each, 5 for the win), then a 20-coin item;
            // a key for a first win, spent on unwrapping a spot, then two more.
            wallet.RewardCoins(3 * 8 + 5);
            wallet.SpendCoins(20);
            wallet.RewardKeys(1);
            wallet.SpendKeys();
            wallet.RewardKeys(2);
            wallet.RewardCouponPieces(4);

            Assert.That(coins, Is.EqualTo(new[] { 29, 9 }));
            Assert.That(keys, Is.EqualTo(new[] { 1, 0, 2 }));

            DisposeLocator();
            var next = GlobalServiceLocator.Instance.Get<TurtleCurrencyService>();
            Assert.That(next, Is.Not.SameAs(wallet));
            Assert.That(new[] { next.Coins, next.Keys, next.CouponPieces }, Is.EqualTo(new[] { 9, 2, 4 }));
            DataPacket saved = GlobalServiceLocator.Instance.Get<LocalDataManager>().GetDataPacket(TurtleCurrencyService.DATA_PACKET);
            Assert.That(saved.GetInt(TurtleCurrencyService.COINS_AMOUNT, 0), Is.EqualTo(9));
        }
    }
}
