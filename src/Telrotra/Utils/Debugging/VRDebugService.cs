/*
 * Builds the VR debug tools under one root GameObject: the radial menu, a log console that starts
 * hidden, and an FPS counter. Menu commands arrive through OnCommandEvent. It handles the console,
 * the FPS counter and several static DebugCommands actions itself, and forwards any other string
 * to a DebugCommands instance. Dispose unhooks and disposes the menu, then destroys the root and
 * with it every child object.
 */
using TMPro;
using UnityEngine;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Debugging
{
    public sealed class VRDebugService : IService, System.IDisposable
    {
        private DebugToolsConfiguration config;
        private GameObject container;
        private VRDebugMenu debugMenu;
        private LogConsole logConsole;
        private FpsCounter fpsCounter;
        private DebugCommands commands;

        /// <summary>
        /// Construct the VR debug service.
        /// </summary>
        /// <param name="config">The configuration for the VR debug service.</param>
        public VRDebugService(DebugToolsConfiguration config)
        {
            this.config = config;
            CreateMenu();
            CreateLogConsole();
            CreateFpsCounter();
        }

        public void Dispose()
        {
            debugMenu.CommandInvokedEvent -= OnCommandEvent;
            debugMenu.Dispose();
            debugMenu = null;

            commands = null;
            logConsole = null;
            fpsCounter = null;

            // The menu has already destroyed its own container; destroying the root takes the log
            // console and FPS counter objects with it.
            Object.Destroy(container);
            container = null;
        }

        private GameObject CreateContainer(string name, GameObject parent, Vector3 position)
        {
            var go = new GameObject(name);

            // With no parent, the local position is the world position, so the root sits at the
            // origin.
            if (parent != null)
            {
                go.transform.SetParent(parent.transform);
            }

            go.transform.localPosition = position;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;

            return go;
        }

        private void CreateMenu()
        {
            // This.container is created here first, so each child object is parented under it.
            this.container = CreateContainer("VRDebugService", null, Vector3.zero);
            // The menu sits 0.1 units back on z from the console and the FPS counter.
            GameObject container = CreateContainer("Menu", this.container, new Vector3(0f, 0f, -.1f));

            debugMenu = new VRDebugMenu(container);
            debugMenu.CommandInvokedEvent += OnCommandEvent;

            commands = new DebugCommands();
        }

        private void CreateLogConsole()
        {
            GameObject container = CreateContainer("LogConsole", this.container, Vector3.zero);
            // The TextMeshPro must be added before LogConsole, because LogConsole's Awake looks up
            // a TMP_Text on this object as soon as it is added.
            TextMeshPro tmp = container.AddComponent<TextMeshPro>();
            tmp.alignment = TextAlignmentOptions.BottomLeft;
            tmp.fontSize = .1f;
            tmp.lineSpacing = -3f;

            RectTransform rect = container.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(.4f, .2f);
            // A bottom-center pivot with bottom-left alignment makes the console grow upward from
            // the root.
            rect.pivot = new Vector2(.5f, 0f);

            logConsole = container.AddComponent<LogConsole>();
            // Set after AddComponent, so the Range attribute on MaxLines, which applies only in
            // the inspector, does not clamp the configured value.
            logConsole.MaxLines = config.MaxLines;
            // Replaces the subscription that OnEnable made with the serialized default mode during
            // AddComponent.
            logConsole.ChangeMode(config.ShowThreadedLogs
                ? LogConsole.Mode.UnityThreadedLogs
                : LogConsole.Mode.UnityLogs);
            logConsole.ChangeBackgroundColor(config.ConsoleBackgroundColor);
            logConsole.ToggleDisplay(false);
        }

        private void CreateFpsCounter()
        {
            GameObject container = CreateContainer("FpsCounter", this.container, new Vector3(0f, -.01f, 0f));
            TextMeshPro tmp = container.AddComponent<TextMeshPro>();
            tmp.alignment = TextAlignmentOptions.Bottom;
            tmp.fontSize = .2f;

            RectTransform rect = container.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(.15f, .04f);

            fpsCounter = container.AddComponent<FpsCounter>();
            fpsCounter.ToggleDisplay(false);
        }

        private void OnCommandEvent(string command)
        {
            // Known strings are handled here, and NONE and SUBMENU do nothing. Any other string
            // goes to the DebugCommands instance.
            switch (command)
            {
                case "CLEAR_LOG_CONSOLE":
                    logConsole.Clear();
                    break;

                case "TOGGLE_LOG_CONSOLE":
                    logConsole.ToggleDisplay();
                    break;

                case "TOGGLE_FPS_DISPLAY":
                    fpsCounter.ToggleDisplay();
                    break;

                case "PAUSE":
                    DebugCommands.Pause();
                    break;

                case "TOGGLE_GAMEBAR_VIDEO_RECORD":
                    DebugCommands.ToggleGamebarVideoRecord();
                    break;

                case "CAPTURE_GAMEBAR_SCREENSHOT":
                    DebugCommands.CaptureGamebarScreenshot();
                    break;

                case "NONE":
                case "SUBMENU":
                    break;

                default:
                    commands.RunCommand(command);
                    break;
            }
        }
    }
}
