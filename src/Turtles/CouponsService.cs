/*
 * Keeps the player's coupons, keyed by Guid, in a local data packet. It reloads them at
 * construction and writes them back whenever a coupon reports a data change. One coupon is bound
 * to the snack party challenge; its Guid is persisted so the same coupon is found on the next
 * launch, and a coupon is created if none exists. Completed level batches set the snack party's
 * claimable snippet count from the time since the last reward. It also holds the selected coupon
 * and announces selections through the global events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telrotra.Utils.Data;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    /// <summary>
    /// A service that tracks new seasonal coupons and snippets.
    /// </summary>
    public class CouponsService : IBootstrapService
    {
        /// <summary>
        /// Key of the data packet holding all coupon state; the keys below, and each coupon's Guid
        /// string, are entries inside that packet.
        /// </summary>
        public const string COUPON_DATA = "COUPON_DATA";
        public const string SNACK_PARTY_COUPON = "SNACK_PARTY_COUPON";
        public const string COUPON_IDENTIFIERS = "COUPON_IDENTIFIERS";
        public const string COUPON_IMAGE_INDEX = "COUPON_IMAGE_INDEX";
        public const string LAST_SNIPPET_REWARD = "LAST_SNIPPET_REWARD";

        /// <summary>
        /// Set by SelectCoupon and cleared by DeselectCoupon; null means no coupon is selected.
        /// </summary>
        public CouponData SelectedCoupon { get; private set; }
        public CouponAwardFlowHelper CouponAwardFlowHelper { get; }

        /// <summary>
        /// Each read scans every coupon and allocates a new list, in dictionary enumeration order.
        /// </summary>
        public ReadOnlyCollection<CouponData> CompletedCoupons
        {
            get
            {
                var completedCoupons = new List<CouponData>();
                foreach (var item in coupons.Values)
                {
                    if (item.Completed)
                    {
                        completedCoupons.Add(item);
                    }
                }
                return new ReadOnlyCollection<CouponData> (completedCoupons);
            }
        }
        /// <summary>
        /// Always three slots: the snack party coupon, or null if its Guid has no coupon, followed
        /// by two null entries.
        /// </summary>
        public ReadOnlyCollection<CouponData> ChallengeCoupons
        {
            get
            {
                return new ReadOnlyCollection<CouponData>(new List<CouponData>()
                {
                    TryGetCoupon (snackPartyCouponGuid),
                    null,
                    null
                });
            }
        }
        /// <summary>
        /// Only the snack party challenge is checked; in every other case this yields NONE.
        /// </summary>
        public Challenge ChallengeWithSnippetsAvailable
        {
            get
            {
                if (playerProgressionService.SnackParty.HasClaimableRewardSnippetAvailable)
                {
                    return Challenge.SNACK_PARTY;
                }

                return Challenge.NONE;
            }
        }
        public CouponData CouponWithSnippetsAvailable
        {
            get
            {
                switch (ChallengeWithSnippetsAvailable)
                {
                    case Challenge.SNACK_PARTY:
                        return TryGetCoupon(snackPartyCouponGuid);
                    default:
                        return null;
                }
            }
        }
        /// <summary>
        /// Zero when no challenge has claimable snippets; otherwise the count from that challenge's
        /// progression data.
        /// </summary>
        public int SnippetsAvailable
        {
            get
            {
                if (ChallengeWithSnippetsAvailable == Challenge.NONE)
                {
                    return 0;
                }

                return playerProgressionService.GetChallengeData(ChallengeWithSnippetsAvailable).ClaimableRewardSnippetsAvailable;
            }
        }
        /// <summary>
        /// With no claimable snippets ChallengeWithSnippetsAvailable is NONE, so the default branch
        /// logs an error and returns false.
        /// </summary>
        public bool ReceivedNewCouponSnippetsDuringThisSession
        {
            get
            {
                switch (ChallengeWithSnippetsAvailable)
                {
                    case Challenge.SNACK_PARTY:
                        return playerProgressionService.SnackParty.ReceivedNewCouponSnippetsDuringThisSession;
                    default:
                        Debug.LogError("Bug busters not yet supported");
                        return false;
                }
            }
        }

        private PlayerProgressionService playerProgressionService;
        private CouponSnippetSettings couponSnippetSettings;
        private NUFScopedService nufservice;

        private LocalDataManager localDataManager;
        private GlobalEvents globalEvents;
        private DataPacket dataPacket;
        /// <summary>
        /// All known coupons, filled by LoadCoupons and extended by CreateCoupon and SaveCoupon.
        /// </summary>
        private Dictionary<Guid, CouponData> coupons;
        /// <summary>
        /// Guid of the coupon bound to the snack party challenge; persisted under
        /// SNACK_PARTY_COUPON by Save.
        /// </summary>
        private Guid snackPartyCouponGuid;
        /// <summary>
        /// Next coupon image index to hand out; wraps to 0 past the last image and is persisted
        /// under COUPON_IMAGE_INDEX.
        /// </summary>
        private int couponImageIndex;

        /// <summary>
        /// The data packet must be fetched before LoadCoupons, because loading reads every coupon
        /// and key from it.
        /// </summary>
        public CouponsService(GlobalEvents globalEvents, PlayerProgressionService playerProgressionService, LocalDataManager localDataManager, NUFScopedService nufservice, CouponSnippetSettings couponSnippetSettings)
        {
            this.globalEvents = globalEvents;
            this.playerProgressionService = playerProgressionService;
            this.couponSnippetSettings = couponSnippetSettings;

            this.localDataManager = localDataManager;
            this.nufservice = nufservice;
            CouponAwardFlowHelper = new CouponAwardFlowHelper();

            globalEvents.Subscribe<CompletedLevelsEvent>(OnCompletedLevelBatch);
            dataPacket = localDataManager.GetDataPacket(COUPON_DATA);
            LoadCoupons();
        }

        /// <summary>
        /// Creates and saves a coupon with a fresh Guid. For SNACK_PARTY it also replaces the
        /// tracked snack party Guid and sets the coupon's Challenge; for other challenges this code
        /// leaves Challenge untouched. CreateCoupon saves before the Guid is assigned here, so the
        /// new snack party Guid reaches storage at the next Save call.
        /// </summary>
        public CouponData CreateNewChallengeCoupon(Challenge challenge)
        {
            var coupon = CreateCoupon();

            switch (challenge)
            {
                case Challenge.SNACK_PARTY:
                    snackPartyCouponGuid = coupon.Guid;
                    coupon.Challenge = challenge;
                    break;
                default:
                    break;
            }
            return coupon;
        }

        /// <summary>
        /// The selection is stored before SelectedCouponEvent is raised, so listeners already see
        /// the new SelectedCoupon.
        /// </summary>
        public void SelectCoupon(CouponData coupon)
        {
            SelectedCoupon = coupon;
            globalEvents.Invoke(new SelectedCouponEvent(coupon));
        }

        /// <summary>
        /// Clears the selection without raising any event.
        /// </summary>
        public void DeselectCoupon()
        {
            SelectedCoupon = null;
        }

        private void OnCompletedLevelBatch(CompletedLevelsEvent completed)
        {
            // The condition reduces to !IsNufFirstLevels || !IsRunningAnyState(): a first-levels
            // batch is only rewarded when the NUF service runs no state.
            if (!completed.IsNufFirstLevels || (completed.IsNufFirstLevels && !nufservice.IsRunningAnyState()))
            {
                // The amount is computed from the previous timestamp, before the next line
                // overwrites it.
                playerProgressionService.SnackParty.SetClaimableCouponSnippetAmount(GetSnippetRewardAmount());
                // Stored as the DateTime binary form in a string; GetSnippetRewardAmount parses it
                // back with Convert.ToInt64 and DateTime.FromBinary.
                dataPacket.Set(LAST_SNIPPET_REWARD, DateTime.UtcNow.ToBinary().ToString());
                Save();
            }
        }

        /// <summary>
        /// Returns null for an unknown Guid instead of throwing.
        /// </summary>
        private CouponData TryGetCoupon(Guid guid)
        {
            if (coupons.ContainsKey(guid))
            {
                return coupons[guid];
            }
            return null;
        }

        private CouponData CreateCoupon()
        {
            var guid = Guid.NewGuid();
            return CreateCoupon(guid);
        }

        /// <summary>
        /// The coupon starts with an empty DataContainer; if its CouponImage is negative it gets
        /// the next round-robin image index. Dictionary.Add throws on a Guid that already exists,
        /// which is why LoadChallengeCoupon checks ContainsKey first.
        /// </summary>
        private CouponData CreateCoupon(Guid guid)
        {
            var coupon = new CouponData(new DataContainer(), guid);
            if (coupon.CouponImage < 0)
            {
                coupon.CouponImage = GetNewCouponIndex();
            }

            // This subscription saves every later change to this coupon automatically through
            // SaveCoupon.
            coupon.DataChangedEvent += SaveCoupon;
            coupons.Add(guid, coupon);
            SaveCoupon(coupon);
            return coupon;
        }

        /// <summary>
        /// Round robin over CouponImages: with 3 images successive calls return 0, 1, 2, 0. The
        /// index is stored already incremented, so the wrap check happens on the following call;
        /// with no images every call returns 0.
        /// </summary>
        private int GetNewCouponIndex()
        {
            if (couponImageIndex > couponSnippetSettings.CouponImages.Length - 1)
            {
                couponImageIndex = 0;
            }

            var current = couponImageIndex;
            couponImageIndex++;
            return current;
        }

        /// <summary>
        /// Scales the reward with seconds since the last reward: at or above the max time it
        /// returns the y bound, below the min time the x bound, and in between it interpolates
        /// linearly and rounds. Example: min 60 s, max 180 s, bounds 2 and 6, and 120 s elapsed
        /// give InverseLerp 0.5 and Lerp 4.
        /// </summary>
        private int GetSnippetRewardAmount()
        {
            var lastTimeRewardString = dataPacket.GetString(LAST_SNIPPET_REWARD, "");
            // With no stored timestamp the last reward counts as now, so elapsed time is zero.
            var lastTimeReward = string.IsNullOrEmpty(lastTimeRewardString) ? DateTime.UtcNow : DateTime.FromBinary(Convert.ToInt64(lastTimeRewardString));
            lastTimeReward = DateTime.SpecifyKind(lastTimeReward, DateTimeKind.Utc);
            // The int cast truncates fractional seconds.
            var timespan = (int)(DateTime.UtcNow - lastTimeReward).TotalSeconds;

            if (timespan >= couponSnippetSettings.GetMaxSnippetRewardTime)
            {
                return couponSnippetSettings.MinMaxSnackPartySnippets.y;
            }

            if (timespan >= couponSnippetSettings.GetMinSnippetRewardTime)
            {
                return Mathf.RoundToInt(Mathf.Lerp(couponSnippetSettings.MinMaxSnackPartySnippets.x, couponSnippetSettings.MinMaxSnackPartySnippets.y,
                    Mathf.InverseLerp(couponSnippetSettings.GetMinSnippetRewardTime, couponSnippetSettings.GetMaxSnippetRewardTime,
                        timespan)));
            }

            return couponSnippetSettings.MinMaxSnackPartySnippets.x;
        }

        /// <summary>
        /// Rebuilds the dictionary from the packet: each stored Guid string becomes a coupon backed
        /// by its saved DataContainer, or by an empty one if none was saved. Empty identifiers are
        /// skipped; a malformed one makes the Guid constructor throw.
        /// </summary>
        private void LoadCoupons()
        {
            coupons = new Dictionary<Guid, CouponData>();

            var guidStrings = dataPacket.GetStringArray(COUPON_IDENTIFIERS, new string[0]);

            couponImageIndex = dataPacket.GetInt(COUPON_IMAGE_INDEX, 0);

            foreach (var identifier in guidStrings)
            {
                if (string.IsNullOrEmpty(identifier))
                {
                    continue;
                }

                var guid = new Guid(identifier);

                var container = new CouponData(dataPacket.GetDataContainer(identifier, new DataContainer()), guid);
                container.DataChangedEvent += SaveCoupon;
                coupons.Add(guid, container);
            }

            // Runs after all coupons are loaded, so the ContainsKey check in LoadChallengeCoupon
            // sees them.
            snackPartyCouponGuid = LoadChallengeCoupon(SNACK_PARTY_COUPON);
        }

        /// <summary>
        /// Reads the stored Guid, or makes a new one when none is stored, and creates a snack party
        /// coupon when that Guid has no coupon yet.
        /// </summary>
        private Guid LoadChallengeCoupon(string dataPacketKey)
        {
            var guidString = dataPacket.GetString(dataPacketKey, null);
            var challengeGuid = string.IsNullOrEmpty(guidString) ? Guid.NewGuid() : new Guid(guidString);
            if (!coupons.ContainsKey(challengeGuid))
            {
                snackPartyCouponGuid = challengeGuid;
                CreateCoupon(challengeGuid).Challenge = Challenge.SNACK_PARTY;
            }
            return challengeGuid;
        }

        /// <summary>
        /// Writes the full identifier list, the snack party Guid and the image index, then persists
        /// the whole packet; the coupon containers themselves are set by SaveCoupon.
        /// </summary>
        private void Save()
        {
            List<string> identifiers = new List<string>();
            foreach (var item in coupons)
            {
                identifiers.Add(item.Key.ToString());
            }

            dataPacket.Set(COUPON_IDENTIFIERS, identifiers.ToArray());
            dataPacket.Set(SNACK_PARTY_COUPON, snackPartyCouponGuid.ToString());
            dataPacket.Set(COUPON_IMAGE_INDEX, couponImageIndex);
            localDataManager.Save(dataPacket);
        }

        /// <summary>
        /// Handles each coupon's DataChangedEvent and runs once on creation. It adds an unknown
        /// coupon to the dictionary, stores its container under its Guid string, and then saves
        /// everything.
        /// </summary>
        private void SaveCoupon(CouponData coupon)
        {
            if (!coupons.ContainsKey(coupon.Guid))
            {
                coupons.Add(coupon.Guid, coupon);
            }

            dataPacket.Set(coupon.Guid.ToString(), coupon.DataContainer);
            Save();
        }
    }
}
