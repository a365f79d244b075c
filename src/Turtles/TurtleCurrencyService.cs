/*
 * Persists the player's coins, keys and coupon pieces in one local data packet. The constructor
 * loads them, and every change writes all three back through Save. Coin and key changes then raise
 * their event with the new total, while coupon pieces raise none. Spending and clearing reuse the
 * reward methods with negated amounts, so no lower bound applies and spending more than is held
 * gives a negative balance.
 */
using System;
using Telrotra.Utils.Data;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;

namespace Turtles
{
    public class TurtleCurrencyService : IService
    {
        public const string DATA_PACKET = "CURRENCY_DATA";
        
        public const string COINS_AMOUNT = "COINS_AMOUNT";
        public const string KEYS_AMOUNT = "KEYS_AMOUNT";
        public const string COUPONPIECE_AMOUNT = "COUPONPIECE_AMOUNT";

        public Action<int> CoinsAmountChanged;
        public Action<int> KeysAmountChanged;

        LocalDataManager localDataManager;
        DataPacket dataPacket;

        public int Coins { get; private set; }
        public int Keys { get; private set; }
        public int CouponPieces { get; private set; }

        public TurtleCurrencyService
        (
            LocalDataManager localDataManager,
            GlobalEvents globalEvents
        )
        {
            this.localDataManager = localDataManager;
            Load();
        }
        
        public void Load()
        {
            // Keys missing from the packet read as 0.
            dataPacket = localDataManager.GetDataPacket(DATA_PACKET, true);

            Coins = dataPacket.GetInt(COINS_AMOUNT, 0);
            Keys = dataPacket.GetInt(KEYS_AMOUNT, 0);
            CouponPieces = dataPacket.GetInt(COUPONPIECE_AMOUNT, 0);
        }

        public void Save()
        {
            dataPacket.Set(COINS_AMOUNT, Coins);
            dataPacket.Set(KEYS_AMOUNT, Keys);
            dataPacket.Set(COUPONPIECE_AMOUNT, CouponPieces);
            
            localDataManager.Save(dataPacket);
        }

        /// <summary>
        /// Saves up to three times: ClearCoins and ClearKeys each save and fire their event, then
        /// the final Save writes the zeroed coupon pieces.
        /// </summary>
        public void Clear()
        {
            ClearCoins();
            ClearKeys();
            CouponPieces = 0;
            Save();
        }

        public void RewardCoins(int amount)
        {
            Coins += amount;
          
            Save();

            CoinsAmountChanged?.Invoke(Coins);
        }
        
        /// <summary>
        /// E.g. with 10 coins, SpendCoins(3) calls RewardCoins(-3), leaving 7 and raising
        /// CoinsAmountChanged(7).
        /// </summary>
        public void SpendCoins(int amount) 
        {
            RewardCoins(-amount);
        }

        /// <summary>
        /// Spending the whole balance zeroes it through the normal path, so listeners receive 0.
        /// </summary>
        public void ClearCoins()
        {
            SpendCoins(Coins);
        }

        public void RewardKeys(int amount)
        {
            Keys += amount;
          
            Save();

            KeysAmountChanged?.Invoke(Keys);
        }
        
        /// <summary>
        /// Spends one key when no amount is given.
        /// </summary>
        public void SpendKeys(int amount= 1) 
        {
            RewardKeys(-amount);
        }

        public void ClearKeys()
        {
            SpendKeys(Keys);
        }
        
        public void RewardCouponPieces(int amount)
        {
            CouponPieces += amount;
          
            Save();
        }
        
        public void ClearCouponPieces()
        {
            CouponPieces = 0;
          
            Save();
        }
    }
}
