/*
 * Shows a scrolling, color-coded log as rich text on a TMP_Text on the same GameObject, keeping at
 * most MaxLines lines in a StringBuilder. Mode picks Unity's main-thread or threaded log callback.
 * Threaded messages are queued and drained in Update, so the buffer and the text change only on
 * the main thread. Custom mode subscribes to nothing and shows only direct Log calls. Every change
 * re-renders the whole buffer inside a mark tag in the background color.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

namespace Telrotra.Utils.Debugging
{
    public class LogConsole : MonoBehaviour
    {
        public enum Mode
        {
            UnityLogs,
            UnityThreadedLogs,
            Custom
        }

        [Range(5, 50)]
        public int MaxLines = 16;

        [SerializeField]
        protected Mode mode;

        [SerializeField]
        protected Color backgroundColor = new Color(0f, 0f, 0f, 0.5f);

        protected string backgroundColorText;
        protected bool isVisible = true;
        protected TMP_Text text;
        protected StringBuilder data;
        /// <summary>
        /// Filled by OnLog on whatever thread raises the threaded callback, and emptied by Update
        /// on the main thread.
        /// </summary>
        private readonly ConcurrentQueue<string> pendingLogs = new ConcurrentQueue<string>();

        private void Update()
        {
            while (pendingLogs.TryDequeue(out string message))
            {
                Log(message);
            }
        }

        protected void Awake()
        {
            text = GetComponent<TMP_Text>();
            text.text = "";

            data = new StringBuilder();
            ChangeBackgroundColor(backgroundColor);
        }

        protected void OnEnable()
        {
            ChangeMode(mode);
        }

        protected void OnDisable()
        {
            Application.logMessageReceivedThreaded -= OnLog;
            Application.logMessageReceived -= OnLog;
        }

        public void Log(string message)
        {
            message = Environment.NewLine + message;
            data.Append(message);

            // Each entry starts with a newline, so the count of '\n' equals the number of lines.
            // With MaxLines 16 and 17 matches, index 0 is used and everything through the first
            // newline is cut, leaving 16 lines. When the count equals MaxLines the index is -1,
            // the lookup throws, and the catch leaves the buffer as it is.
            MatchCollection matches = Regex.Matches(data.ToString(), "\n");
            if (matches.Count >= MaxLines)
            {
                try
                {
                    Match match = matches[matches.Count - MaxLines - 1];
                    data.Remove(0, match.Index + match.Length);
                }
                catch
                {
                    // ignored
                }
            }

            DisplayText();
        }

        public void Clear()
        {
            data.Length = 0;
            text.text = "";
        }

        public void ToggleDisplay(bool? show = null)
        {
            isVisible = show ?? !isVisible;
            DisplayText();
        }

        public void ChangeMode(Mode mode)
        {
            this.mode = mode;

            // Removing both handlers first keeps a handler from being added twice across repeated
            // calls or OnEnable. Removing one that is absent is a no-op.
            Application.logMessageReceivedThreaded -= OnLog;
            Application.logMessageReceived -= OnLog;

            if (mode == Mode.UnityThreadedLogs)
            {
                Application.logMessageReceivedThreaded += OnLog;
                return;
            }

            if (mode == Mode.UnityLogs)
            {
                Application.logMessageReceived += OnLog;
            }
        }

        public void ChangeBackgroundColor(Color color)
        {
            backgroundColor = color;
            // Stored as eight hex digits without '#', which DisplayText adds.
            backgroundColorText = ColorUtility.ToHtmlStringRGBA(backgroundColor);
        }

        protected void DisplayText()
        {
            text.text = isVisible
                ? "<mark=#" + backgroundColorText + ">" + data + "</mark>"
                : "";
        }

        protected void OnLog(string logString, string stackTrace, LogType type)
        {
            string color = "<color=\"white\">";
            switch (type)
            {
                case LogType.Assert:
                case LogType.Error:
                case LogType.Exception:
                    color = "<color=#f33>";
                    break;

                case LogType.Warning:
                    color = "<color=#ff3>";
                    break;
            }

            logString = color + logString + "</color>";
            if (mode == Mode.UnityThreadedLogs)
            {
                pendingLogs.Enqueue(logString);
                return;
            }

            Log(logString);
        }
    }
}
