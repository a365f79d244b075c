/*
 * Tracks one challenge: a set of up to three level IDs, the attempts, completions and stars read
 * for them from the level save service, and an expiry timer that starts once every level has
 * stars. All persistent state lives in a DataContainer taken from the shared DataPacket under the
 * packet ID. Level IDs are stored under LEVEL1 to LEVEL3, the expiry as a DateTime binary value
 * written as a string, and claimable coupon snippets as an int. The constructor loads the levels,
 * then the expiry; if the timer has run out and no snippets are left to claim, it moves the levels
 * to the previous list and clears them. Refresh reruns after every level save through the
 * OnLevelSaved subscription, which Dispose removes, and starts the timer when the completion count
 * rises to cover all levels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Telrotra.Utils.Data;
using Telrotra.Utils.Events;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using Turtles;

using UnityEngine;

/// <summary>
/// The state of a challenge (i.e. all the challenge's levels)
/// </summary>
public class ChallengeProgressionData : IDisposable
{
    /// <summary>
    /// NUF state that must be completed before an expiry timer is loaded from storage or started by
    /// Refresh.
    /// </summary>
    const string FIRST_WAITING_CLOCK_STATE = "FIRST_WAITING_CLOCK_STATE";

    private readonly DataContainer dataContainer;
    private readonly DataPacket dataPacket;
    private const string CLAIMABLE_COUPON_SNIPPET_AVAILABLE = "CLAIMABLE_COUPON_SNIPPET_AVAILABLE";
    private const string EXPIRATION_TIMESTAMP = "EXPIRATION_TIMESTAMP";
    private const string TIME_FORMAT = "s";

    public int AttemptedLevels
    {
        get;
        private set;
    }

    public int CompletedLevels
    {
        get;
        private set;
    }

    public int EarnedStars
    {
        get;
        private set;
    }

    /// <summary>
    /// Each level is worth up to three stars, so three levels give 9.
    /// </summary>
    public int AvailableStars
    {
        get
        {
            return challengeLevels.Count * 3;
        }
    }

    public int AvailableLevels
    {
        get
        {
            return challengeLevels.Count;
        }
    }

    public DateTime? ExpirationTime { get; private set; }

    /// <summary>
    /// Goes negative once the expiry has passed; with no timer it returns float.MaxValue, so a
    /// check against zero treats the challenge as not expired.
    /// </summary>
    public float SecondsLeft
    {
        get
        {
            if (ExpirationTime != null)
                return (float)(ExpirationTime.Value - DateTime.UtcNow).TotalSeconds;

            return float.MaxValue;
        }
    }

    /// <summary>
    /// The custom format shows only the minutes and seconds components, so a span of 1 h 2 min 5 s
    /// is shown as "2:05".
    /// </summary>
    public string FormattedTimeLeft
    {
        get
        {
            if (ExpirationTime != null)
            {
                TimeSpan timeSpan = ExpirationTime.Value - DateTime.UtcNow;
                return timeSpan.ToString("m\\:ss");
            }

            return "0:30"; // For showing 30 seconds in nuf even though the player don't visit this state
        }

    }

    public bool HasClaimableRewardSnippetAvailable { get { return ClaimableRewardSnippetsAvailable > 0; } }
    /// <summary>
    /// Read from the container on every access, defaulting to 0 when the key is absent.
    /// </summary>
    public int ClaimableRewardSnippetsAvailable { get { return dataContainer.GetInt(CLAIMABLE_COUPON_SNIPPET_AVAILABLE, 0); } }

    /// <summary>
    /// Wraps the current list without copying it; RegisterAvailableLevels replaces the list, so a
    /// view taken earlier keeps showing the old set.
    /// </summary>
    public ReadOnlyCollection<Guid> AvailableLevelIDs
    {
        get
        {
            return new ReadOnlyCollection<Guid>(challengeLevels);
        }
    }

    /// <summary>
    /// Filled only when the constructor finds an expired timer with nothing left to claim.
    /// </summary>
    public IEnumerable<Guid> PreviousLevelIDs { get { return previousChallengeLevels; } }

    /// <summary>
    /// Set only by SetClaimableCouponSnippetAmount and never persisted, so it is false on each new
    /// instance.
    /// </summary>
    public bool ReceivedNewCouponSnippetsDuringThisSession { get; private set; }

    private List<Guid> challengeLevels = new List<Guid>();
    private List<Guid> previousChallengeLevels = new List<Guid>();
    private readonly LevelSavingService levelSavingService;
    private readonly LevelDatabaseService levelDatabaseService;
    private readonly LocalDataManager localDataManager;
    private readonly TurtleCurrencyService turtleCurrencyService;
    private readonly TurtlesNotifications turtlesNotifications;
    private readonly NUFScopedService nufScopedService;
    private readonly GlobalEvents globalEvents;

    /// <summary>
    /// Slot keys: index i of the level list is saved under LEVELS[i], which gives three storage
    /// slots.
    /// </summary>
    private readonly string[] LEVELS;

    public ChallengeProgressionData(DataPacket dataPacket, string packetID, LevelSavingService levelSavingService, LevelDatabaseService levelDatabaseService, LocalDataManager localDataManager, TurtleCurrencyService turtleCurrencyService,  NUFScopedService nufScopedService)
    {
        this.dataPacket = dataPacket;
        this.levelSavingService = levelSavingService;
        this.levelDatabaseService = levelDatabaseService;
        this.localDataManager = localDataManager;
        this.turtleCurrencyService = turtleCurrencyService;
        this.nufScopedService = nufScopedService;
        // Notifications and global events come from the global locator instead of the constructor
        // parameters.
        this.turtlesNotifications = Telrotra.Utils.Services.GlobalServiceLocator.Instance.Get<TurtlesNotifications>();
        this.globalEvents = Telrotra.Utils.Services.GlobalServiceLocator.Instance.Get<GlobalEvents>();
        // A new empty container is the fallback when the packet holds none for this ID.
        this.dataContainer = dataPacket.GetDataContainer(packetID, new DataContainer());

        this.levelSavingService.OnLevelSaved += Refresh;

        LEVELS = new string[3] { "LEVEL1", "LEVEL2", "LEVEL3" };

        // Levels must be loaded before the expiry check, because the expired branch copies them
        // into previousChallengeLevels.
        LoadLevels();

        // Until the clock state is done, ExpirationTime stays null and SecondsLeft reports
        // float.MaxValue.
        if(nufScopedService.HasNUFStateBeenCompleted(FIRST_WAITING_CLOCK_STATE))
        {
            string expirationTimeString = dataContainer.GetString(EXPIRATION_TIMESTAMP);

            // Parse the time and date
            if (!String.IsNullOrEmpty(expirationTimeString))
            {
                // The stored string is the long from DateTime.ToBinary; it is converted back and
                // marked as UTC.
                ExpirationTime = DateTime.SpecifyKind((String.IsNullOrEmpty(expirationTimeString)) ? DateTime.UtcNow : DateTime.FromBinary(Convert.ToInt64(expirationTimeString)), DateTimeKind.Utc);

                // An expired timer with no claimable snippets archives the set and cancels its
                // notifications; if snippets are still claimable, the levels stay in place.
                if (SecondsLeft < 0 && !HasClaimableRewardSnippetAvailable)
                {
                    previousChallengeLevels = new List<Guid>(challengeLevels);
                    challengeLevels.Clear();
                    CancelNotifications();
                }
            }
        }

        // CompletedLevels starts at 0 here, so a fully starred set loaded with no expiry and the
        // clock state done starts a new timer during this call.
        Refresh();
    }

    /// <summary>
    /// Acts only when a timer is already stored: it moves the expiry to 15 seconds from now, saves
    /// it and schedules notifications for the new time.
    /// </summary>
    public void DebugTrySetTimeToFifteenSeconds()
    {
        string expirationTimeString = dataContainer.GetString(EXPIRATION_TIMESTAMP);

        if (!String.IsNullOrEmpty(expirationTimeString))
        {
            ExpirationTime = DateTime.UtcNow + new TimeSpan(0, 0, 15);
            dataContainer.SetObject(EXPIRATION_TIMESTAMP, ExpirationTime.Value.ToBinary().ToString());
            localDataManager.Save(dataPacket);
            ScheduleNotifications();
        }
    }
    /// <summary>
    /// While no timer exists, gives each level its three-star score and refreshes after each one.
    /// With three levels, the refresh after the third can start the timer. Once ExpirationTime is
    /// set, the loop refreshes once more and stops.
    /// </summary>
    public void DebugCompleteNextLevels()
    {

        for (int i = 0; i < challengeLevels.Count; i++)
        {
            if (ExpirationTime == null)
            {
                levelSavingService.Get(challengeLevels[i]).SetScore(levelDatabaseService.GetLevel(challengeLevels[i]).ThreeStarsScore);
                Refresh();
            }
            else
            {
                Refresh();
                break;
            }
        }
    }

    /// <summary>
    /// Drops the save-service subscription made in the constructor; without it, the service keeps
    /// calling Refresh on this instance.
    /// </summary>
    public void Dispose()
    {
        levelSavingService.OnLevelSaved -= Refresh;
    }

    /// <summary>
    /// Writes each ID to its slot key, clears the stored expiry, refreshes, and only then saves the
    /// packet.
    /// </summary>
    public void RegisterAvailableLevels(Guid[] levelIds)
    {
        challengeLevels = new List<Guid>(levelIds);

        for (int i = 0; i < challengeLevels.Count; i++)
        {
            dataContainer.Set(LEVELS[i], challengeLevels[i].ToString());

        }

        // Clears the expiry so the new set starts without a timer.
        ExpirationTime = null;
        dataContainer.SetObject(EXPIRATION_TIMESTAMP, "");

        // ExpirationTime is null at this point, so if the new levels already all have stars and
        // the completion count rose, a timer starts right here.
        Refresh();

        StoreData();
    }

    /// <summary>
    /// A lockable level stays locked while its index is above the completed count. With one level
    /// completed, index 1 is open and index 2 is locked.
    /// </summary>
    public bool IsLevelLocked(Guid levelId)
    {
        if (IsLevelLockable(levelId) && challengeLevels.IndexOf(levelId) > CompletedLevels)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only NUF levels past the first slot qualify; an ID not in the list gives IndexOf -1 and is
    /// not lockable.
    /// </summary>
    public bool IsLevelLockable(Guid levelID)
    {
        return (levelDatabaseService.IsNUFLevel(levelID) && challengeLevels.IndexOf(levelID) > 0);
    }

    /// <summary>
    /// The amount replaces the stored value instead of adding to it, and the packet is saved at
    /// once.
    /// </summary>
    public void SetClaimableCouponSnippetAmount(int amount)
    {
        ReceivedNewCouponSnippetsDuringThisSession = amount > 0;
        dataContainer.Set(CLAIMABLE_COUPON_SNIPPET_AVAILABLE, amount);
        localDataManager.Save(dataPacket);
    }

    /// <summary>
    /// Pays out at most what is stored. With 5 claimable and 8 requested, 5 are rewarded and 0
    /// remain.
    /// </summary>
    public void RewardCouponSnippets(int amountOfSnippets)
    {
        var amount = Mathf.Min(ClaimableRewardSnippetsAvailable, amountOfSnippets);
        turtleCurrencyService.RewardCouponPieces(amount);
        dataContainer.Set(CLAIMABLE_COUPON_SNIPPET_AVAILABLE, ClaimableRewardSnippetsAvailable - amount);
        StoreData();
        Refresh();
    }

    /// <summary>
    /// Matches the OnLevelSaved handler signature; the save data is ignored and all levels are
    /// recounted.
    /// </summary>
    private void Refresh(LevelSavingService.LevelSaveData levelSaveData)
    {
        Refresh();
    }

    /// <summary>
    /// The timer length is the first level's timer time from the database, in seconds, so the level
    /// list must not be empty. The event reports whether that level is the first NUF level. The
    /// expiry is saved before the notifications are scheduled.
    /// </summary>
    public void GenerateTimeStamp()
    {
        ExpirationTime = DateTime.UtcNow + new TimeSpan(0, 0, levelDatabaseService.GetTimerTime(challengeLevels[0]));
        dataContainer.SetObject(EXPIRATION_TIMESTAMP, ExpirationTime.Value.ToBinary().ToString());
        globalEvents.Invoke(new CompletedLevelsEvent(levelDatabaseService.IsNUFFirstLevel(challengeLevels[0])));

        localDataManager.Save(dataPacket);

        ScheduleNotifications();
    }

    /// <summary>
    /// Counts are rebuilt from zero on each call; a level counts as completed when it has at least
    /// one star.
    /// </summary>
    private void Refresh()
    {
        int previousCompletedLevelCount = CompletedLevels;
        
        AttemptedLevels = 0;
        CompletedLevels = 0;
        EarnedStars = 0;

        for (int i = 0; i < challengeLevels.Count; i++)
        {
            if (levelSavingService.Get(challengeLevels[i]).Attempted)
            {
                AttemptedLevels++;
            }

            int earnedStars = levelSavingService.Get(challengeLevels[i]).EarnedStars;

            if (earnedStars > 0)
            {
                CompletedLevels++;
            }

            EarnedStars += earnedStars;
        }

        // All levels were complete for the first time
        if (previousCompletedLevelCount < CompletedLevels && CompletedLevels == AvailableLevels && AvailableLevels > 0)
        {
            // A timer starts only if none is running and the clock state is done; comparing
            // against the previous count keeps a set that was already complete from starting one
            // again.
            if (ExpirationTime == null && nufScopedService.HasNUFStateBeenCompleted(FIRST_WAITING_CLOCK_STATE))
            {
                // Challenge start
                GenerateTimeStamp();
            }
        }
    }

    /// <summary>
    /// Empty or missing slots are skipped, so IDs keep slot order but the list can be shorter than
    /// three; a slot value that is not a valid GUID string makes the Guid constructor throw.
    /// </summary>
    private void LoadLevels()
    {
        challengeLevels.Clear();
        for (int i = 0; i < LEVELS.Length; i++)
        {
            string levelId = dataContainer.GetString(LEVELS[i]);

            if (!String.IsNullOrEmpty(levelId))
            {
                challengeLevels.Add(new Guid(levelId));
            }
        }
    }

    private void StoreData()
    {
        localDataManager.Save(dataPacket);
    }

    /// <summary>
    /// Schedules two SNACK_PARTY notifications tagged "0" and "1": one at the expiry and one 24
    /// hours later; ExpirationTime must already be set.
    /// </summary>
    private void ScheduleNotifications()
    {
        turtlesNotifications.ScheduleNotification(Challenge.SNACK_PARTY, (DateTime)ExpirationTime, "0");
        turtlesNotifications.ScheduleNotification(Challenge.SNACK_PARTY, (DateTime)ExpirationTime + new TimeSpan(24, 0, 0), "1");
    }

    /// <summary>
    /// Cancels every scheduled notification under the SNACK_PARTY key.
    /// </summary>
    private void CancelNotifications()
    {
        turtlesNotifications.CancelAllNotifications(Challenge.SNACK_PARTY);
    }
}
