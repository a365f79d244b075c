using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.Debugging
{
    /// <summary>
    /// The commands the debug menu can run by name.
    /// </summary>
    public class DebugCommands
    {
        /// <summary>
        /// The time scale to go back to when a pause made with <see cref="Pause"/> ends.
        /// </summary>
        private static float timeScaleBeforePause = 1f;

        private readonly Dictionary<string, Action> commands = new Dictionary<string, Action>();

        public DebugCommands()
        {
            commands.Add("PAUSE", Pause);
            commands.Add("TOGGLE_GAMEBAR_VIDEO_RECORD", ToggleGamebarVideoRecord);
            commands.Add("CAPTURE_GAMEBAR_SCREENSHOT", CaptureGamebarScreenshot);
        }

        public void RunCommand(string command)
        {
            if (!commands.TryGetValue(command, out Action run))
            {
                Debug.LogWarning("[DebugCommands] Unknown command: " + command);
                return;
            }

            run();
        }

        /// <summary>
        /// Stops game time, or starts it again at the scale it had before.
        /// </summary>
        public static void Pause()
        {
            if (Time.timeScale > 0f)
            {
                timeScaleBeforePause = Time.timeScale;
                Time.timeScale = 0f;
            }
            else
            {
                Time.timeScale = timeScaleBeforePause;
            }
        }

        /// <summary>
        /// Sends the game bar's record hotkey (Win+Alt+R) through KeyboardSend, whose hooks do nothing
        /// in this build.
        /// </summary>
        public static void ToggleGamebarVideoRecord()
        {
            KeyboardSend.KeyDown();
            KeyboardSend.KeyUp();
        }

        /// <summary>
        /// Sends the game bar's screenshot hotkey (Win+Alt+PrtScn) through KeyboardSend, whose hooks
        /// do nothing in this build.
        /// </summary>
        public static void CaptureGamebarScreenshot()
        {
            KeyboardSend.KeyDown();
            KeyboardSend.KeyUp();
        }
    }
}
