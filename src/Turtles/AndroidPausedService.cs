/*
 * Holds a single settable GameIsPaused flag, shared as a service and with no other behaviour.
 */
using Telrotra.Utils.Services;
using Telrotra.Utils.Audio;
using Telrotra.Utils.Events;
using UnityEngine;

namespace Turtles
{
    public class AndroidPausedService : IService
    {
        public bool GameIsPaused { get; set; }

        public AndroidPausedService() { }
    }
}
