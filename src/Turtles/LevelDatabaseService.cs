/*
 * Wraps SnackPartyLevelDatabase, passing level lookups, NUF checks and timer lengths through by
 * level id.
 */
using System;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class LevelDatabaseService : IBootstrapService
    {
        public SnackPartyLevelDatabase SnackPartyLevelDatabase { get; }

        public LevelDatabaseService(SnackPartyLevelDatabase snackPartyLevelDatabase)
        {
            SnackPartyLevelDatabase = snackPartyLevelDatabase;
        }

        /// <summary>
        /// Each lookup goes straight to SnackPartyLevelDatabase; no results are cached here.
        /// </summary>
        public IChallengeLevelData GetLevel(Guid id)
        {
            return SnackPartyLevelDatabase.GetLevel(id);
        }

        public bool IsNUFLevel(Guid levelId)
        {
            return SnackPartyLevelDatabase.IsNUFLevel(levelId);
        }

        public bool IsNUFFirstLevel(Guid levelId)
        {
            return SnackPartyLevelDatabase.IsNUFFirstLevel(levelId);
        }

        /// <summary>
        /// Returns the seconds that GetTimerTimeSeconds writes to its out parameter.
        /// </summary>
        public int GetTimerTime(Guid id)
        {
            SnackPartyLevelDatabase.GetTimerTimeSeconds(id, out int timerTime);
            return timerTime;
        }
    }
}
