/*
 * Holds a playtest on/off flag that starts false and changes only through SetPlaytestEnabled.
 */
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class PlaytestService : IService
    {
        bool isPlaytestEnabled;
        public bool IsPlaytestEnabled
        {
            get
            {
                return isPlaytestEnabled;
            }
        }

        public void SetPlaytestEnabled(bool isEnabled)
        {
            isPlaytestEnabled = isEnabled;
        }
    }
}
