/*
 * On entering its state, sends a LevelStarted analytics event with the current level's name and
 * its saved stars, score and attempt count. When no saved record exists, it reports 0 stars, score
 * 0 and 1 play.
 */
using System.Collections.Generic;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Turtles
{
    public class OnSnackPartyEnterAnalyticAction : StateAction
    {
        SnackPartyService snackPartyService;
        LevelSavingService levelSavingService;

        public void InjectDependencies(SnackPartyService snackPartyService, LevelSavingService levelSavingService)
        {
            this.snackPartyService = snackPartyService;
            this.levelSavingService = levelSavingService;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();

            Dictionary<string, string> eventData = new Dictionary<string, string>();

            eventData.Add("LevelName", snackPartyService.Level.Name);

            // Saved data is looked up by the level's GUID, not by its name.
            LevelSavingService.LevelSaveData data = levelSavingService.Get(snackPartyService.Level.GUID);

            if (data == null)
            {
                Debug.Log("no prev data");
                eventData.Add("PreviousStars", "0");
                eventData.Add("PreviousScore", "0");
                eventData.Add("NumberOfPlays", "1");

            }
            else
            {
                eventData.Add("PreviousStars", data.EarnedStars.ToString());
                eventData.Add("PreviousScore", data.Score.ToString());
                eventData.Add("NumberOfPlays", data.Attempts.ToString());
            }

            Analytics.TrackAction("LevelStarted", eventData);
        }
    }
}
