/*
 * Keeps one challenge entrance per level manager type, so callers can look up the entrance that
 * leads to a given level manager.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class ChallengeEntranceService : IService
    {
        Dictionary<Type, IChallengeEntrance> loadedEntrances = new Dictionary<Type, IChallengeEntrance>();

        public void RegisterEntrance(IChallengeEntrance challengeEntrance, Type requestedLevelManagerType)
        {
            // Dictionary.Add throws if the type already has an entrance.
            loadedEntrances.Add(requestedLevelManagerType, challengeEntrance);
        }

        public void UnregisterEntrance(IChallengeEntrance challengeEntrance, Type requestedLevelManagerType)
        {
            // Removes by type alone; the entrance argument is not compared.
            loadedEntrances.Remove(requestedLevelManagerType);
        }

        public IChallengeEntrance GetEntrance(Type requestedLevelManagerType)
        {
            IChallengeEntrance entrance;
            // A null type or an unregistered one yields null instead of throwing.
            if (requestedLevelManagerType != null && loadedEntrances.TryGetValue(requestedLevelManagerType, out entrance))
            {
                return entrance;
            }
            return null;
        }
    }
}
