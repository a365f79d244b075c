/*
 * Holds the persisted state of one coupon: its code, a delayed code, an image index, its
 * challenge, 16 snippet flags and whether it was redeemed. Every property setter writes the value
 * straight into the DataContainer and raises DataChangedEvent, so listeners see each single
 * change. Save rewrites all the fields at once. The first constructor loads from the container;
 * the second seeds only the code and the snippets.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Telrotra.Utils.Data;

namespace Turtles
{
    public class CouponData
    {
        public event Action<CouponData> DataChangedEvent;

        public DataContainer DataContainer { get; private set; }

        public Guid Guid { get; private set; }

        private string couponCode = "";
        /// <summary>
        /// Each setter updates the field, then the container under its key constant, then notifies
        /// listeners, all in that order.
        /// </summary>
        public string CouponCode
        {
            get { return couponCode; }
            set
            {
                couponCode = value;
                DataContainer.Set(COUPON_CODE, value);
                DataChangedEvent?.Invoke(this);
            }
        }
        public const string COUPON_CODE = "COUPON_CODE";

        private string delayedCouponCode = "";
        public string DelayedCouponCode
        {
            get { return delayedCouponCode; }
            set
            {
                delayedCouponCode = value;
                DataContainer.Set(DELAYED_COUPON_CODE, value);
                DataChangedEvent?.Invoke(this);
            }
        }
        public const string DELAYED_COUPON_CODE = "DELAYED_COUPON_CODE";

        private int couponImage = -1;
        public int CouponImage
        {
            get { return couponImage; }
            set
            {
                couponImage = value;
                DataContainer.Set(COUPON_IMAGE, value);
                DataChangedEvent?.Invoke(this);
            }
        }
        public const string COUPON_IMAGE = "COUPON_IMAGE";

        private int challenge;
        public Challenge Challenge
        {
            // Challenge is stored as an int so it can be saved; the cast back accepts any stored
            // number.
            get { return (Challenge)challenge; }
            set
            {
                challenge = (int)value;
                DataContainer.Set(CHALLENGE, (int)value);
                DataChangedEvent?.Invoke(this);
            }
        }
        
        public const string CHALLENGE = "CHALLENGE";
        
        private bool[] snippets;
        public bool[] Snippets
        {
            get { return snippets; }
            set
            {
                snippets = value;
                DataContainer.Set(SNIPPETS, value);
                DataChangedEvent?.Invoke(this);
            }
        }
        public const string SNIPPETS = "SNIPPETS";

        private bool redeemed;
        public bool Redeemed
        {
            get { return redeemed; }
            set
            {
                redeemed = value;
                DataContainer.Set(REDEEMED, value);
                DataChangedEvent?.Invoke(this);
            }
        }
        public const string REDEEMED = "REDEEMED";
        
        /// <summary>
        /// Counts true entries, so snippets must not be null when this is read.
        /// </summary>
        public int UnlockedSnippetsAmount
        {
            get
            {
                int count = 0;
                foreach (bool unlockedSnippet in snippets)
                {
                    if (unlockedSnippet)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// Assumes 16 snippets, a 4x4 grid. With 10 unlocked, 6 are left and Completed is false.
        /// </summary>
        public int SnippetsLeftToUnlock => 16 - UnlockedSnippetsAmount;
        public bool Completed => UnlockedSnippetsAmount == 16;
        public bool HasDelayedCode => !string.IsNullOrEmpty(delayedCouponCode);
        public bool HasCouponCode => !string.IsNullOrEmpty(couponCode);

        /// <summary>
        /// True only for a finished puzzle that has neither a delayed code nor a normal code, which
        /// is the case RetryGettingCode acts on.
        /// </summary>
        public bool StillRequiringCode => Completed && HasDelayedCode == false && string.IsNullOrEmpty(couponCode);
        
        public CouponData(DataContainer couponDataContainer, Guid guid)
        {
            DataContainer = couponDataContainer;
            Guid = guid;

            Load();
        }

        /// <summary>
        /// This constructor does not call Load, so the fields it does not set keep their
        /// initializer defaults (image -1, challenge 0, not redeemed). Its setters write to the
        /// container and raise events before anyone can be subscribed.
        /// </summary>
        public CouponData(DataContainer couponDataContainer, Guid guid, string coupon, bool[] snippets)
        {
            DataContainer = couponDataContainer;
            Guid = guid;
            CouponCode = coupon;
            Snippets = snippets;
        }

        /// <summary>
        /// Writes all six fields and raises a single change event, and UnlockSnippet uses it to
        /// save after editing the array in place.
        /// </summary>
        public void Save()
        {
            DataContainer.Set(COUPON_CODE, couponCode);
            DataContainer.Set(DELAYED_COUPON_CODE, delayedCouponCode);
            DataContainer.Set(COUPON_IMAGE, couponImage);
            DataContainer.Set(CHALLENGE, challenge);
            DataContainer.Set(SNIPPETS, snippets);
            DataContainer.Set(REDEEMED, redeemed);
            
            DataChangedEvent?.Invoke(this);
        }

        /// <summary>
        /// Does nothing unless a code is still required. On success the raw code is stored as the
        /// delayed code, which turns StillRequiringCode false and raises DataChangedEvent; on
        /// failure only an analytics action is tracked.
        /// </summary>
        public void RetryGettingCode(WebAPIService webAPIService)
        {
            if (StillRequiringCode)
            {
                webAPIService.GetCouponCode((success, rawCode, errorCode, fullOutput) => 
                {
                    if (success)
                    {
                        var data = new Dictionary<string, string>
                        {
                            {"ServerResponse",fullOutput}
                        };
                        Analytics.TrackAction("StickerCodeReceived", data);

                        DelayedCouponCode = rawCode;
                    }
                    else
                    {
                        var data = new Dictionary<string, string>
                        {
                            {"ErrorCode", errorCode.ToString()},
                            {"ServerResponse",fullOutput}
                        };
                        Analytics.TrackAction("StickerCodeFailure", data);
                    }
                });
            }
        }

        public bool IsSnippetUnlocked(int x, int y)
        {
            return snippets[FlattenCoordinates(x, y)];
        }

        public void UnlockSnippet(int x, int y)
        {
            snippets[FlattenCoordinates(x, y)] = true;
            Save();
        }

        public void UnlockSnippet(int i)
        {
            snippets[i] = true;
            Save();
        }

        /// <summary>
        /// Row-major index over 4 columns: x=1, y=2 gives 9. There is no bounds check, so x must be
        /// in 0–3.
        /// </summary>
        private int FlattenCoordinates(int x, int y)
        {
            return y * 4 + x;
        }

        private void Load()
        {
            couponCode = DataContainer.GetString(COUPON_CODE, "");
            delayedCouponCode = DataContainer.GetString(DELAYED_COUPON_CODE, "");
            couponImage = DataContainer.GetInt(COUPON_IMAGE, -1);
            challenge = DataContainer.GetInt(CHALLENGE, 0);
            // Falls back to a fresh 16-entry array when nothing is stored.
            snippets = DataContainer.GetBoolArray(SNIPPETS, new bool[16], true);
            redeemed = DataContainer.GetBool(REDEEMED, false);
        }
    }
}
