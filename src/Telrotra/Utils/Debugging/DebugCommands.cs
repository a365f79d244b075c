using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Telrotra.Utils.Debugging
{
    /// <summary>
    /// The commands the debug menu can run by name. A command is a name, optionally followed by
    /// one argument after a space ("TIMESCALE 0.5").
    /// </summary>
    public class DebugCommands
    {
        /// <summary>
        /// The time scale to go back to when a pause made with <see cref="Pause"/> ends.
        /// </summary>
        private static float timeScaleBeforePause = 1f;

        private readonly Dictionary<string, Action<string>> commands = new Dictionary<string, Action<string>>();

        public DebugCommands()
        {
            commands.Add("PAUSE", argument => Pause());
            commands.Add("TOGGLE_GAMEBAR_VIDEO_RECORD", argument => ToggleGamebarVideoRecord());
            commands.Add("CAPTURE_GAMEBAR_SCREENSHOT", argument => CaptureGamebarScreenshot());
            commands.Add("TIMESCALE", SetTimeScale);
        }

        public void RunCommand(string command)
        {
            if (string.IsNullOrEmpty(command))
            {
                return;
            }

            string name = command.Trim();
            string argument = null;
            int space = name.IndexOf(' ');
            if (space > 0)
            {
                argument = name.Substring(space + 1).Trim();
                name = name.Substring(0, space);
            }

            if (!commands.TryGetValue(name, out Action<string> run))
            {
                Debug.LogWarning("[DebugCommands] Unknown command: " + command);
                return;
            }

            run(argument);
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
        /// Sends the game bar's record hotkey (Win+Alt+R) to the system.
        /// </summary>
        public static void ToggleGamebarVideoRecord()
        {
            Debug.Log("[DebugCommands] Game bar: toggle video recording");
            KeyboardSend.KeyDown();
            KeyboardSend.KeyUp();
        }

        /// <summary>
        /// Sends the game bar's screenshot hotkey (Win+Alt+PrtScn) to the system.
        /// </summary>
        public static void CaptureGamebarScreenshot()
        {
            Debug.Log("[DebugCommands] Game bar: capture screenshot");
            KeyboardSend.KeyDown();
            KeyboardSend.KeyUp();
        }

        private static void SetTimeScale(string argument)
        {
            if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float scale) || scale < 0f)
            {
                Debug.LogWarning("[DebugCommands] TIMESCALE needs a number of 0 or more, got: " + argument);
                return;
            }

            Time.timeScale = scale;
        }
    }
}
