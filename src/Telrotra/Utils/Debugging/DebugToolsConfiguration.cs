using System;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Debugging
{
    /// <summary>
    /// Settings of the in-world debug tools, loaded from Resources by its type name.
    /// </summary>
    public class DebugToolsConfiguration : ScriptableObject, IService
    {
        /// <summary>
        /// One entry of the radial debug menu. A title starting with '>' belongs to the submenu of
        /// the closest earlier entry one level up ("> Child", ">> Grandchild"); an entry that has
        /// children opens them, so its command is usually "SUBMENU".
        /// </summary>
        [Serializable]
        public class CommandItem
        {
            public string Title;
            public string Command;
        }

        [Header("Log console")]
        public Color ConsoleBackgroundColor = new Color(0f, 0f, 0f, 0.5f);
        [Range(5, 50)]
        public int MaxLines = 16;
        /// <summary>
        /// Also show logs raised off the main thread.
        /// </summary>
        public bool ShowThreadedLogs;

        /// <summary>
        /// At or above this the counter shows green, at or above WarnFps yellow, below it red.
        /// </summary>
        [Header("FPS counter")]
        public float GoodFps = 55f;
        public float WarnFps = 30f;

        /// <summary>
        /// Run when the activate button is held instead of tapped, in the editor and in builds.
        /// </summary>
        [Header("Menu")]
        public string QuickEditorCommand = "TOGGLE_LOG_CONSOLE";
        public string QuickTapBuildCommand = "TOGGLE_LOG_CONSOLE";
        public CommandItem[] MenuCommands = new CommandItem[0];
    }
}
