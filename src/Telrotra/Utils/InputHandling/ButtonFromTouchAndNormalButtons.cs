/*
 * Merges several buttons and touches into one button whose state is rebuilt at most once per frame
 * by Update. Each wrapped button and touch is polled. Any held button or active touch counts as
 * down and outweighs every release signal. A change of state raises a one-frame edge flag and
 * records when the press began, and the held time grows each frame the press lasts. Update reads
 * the wrapped inputs' flags as they stand at the time of the call.
 */
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public class ButtonFromTouchAndNormalButtons : IButton
    {
        public IInputInteractableConfiguration Configuration { get; }
        public bool IsButtonDown { get; private set; }
        public bool IsButtonUp { get; private set; }
        public bool OnButtonDown { get; private set; }
        public bool OnButtonUp { get; private set; }
        public bool Exists => true;
        public float ButtonDownDuration { get; private set; }
        public float ButtonDownStart { get; private set; }

        private readonly IButton[] buttons;
        private readonly ITouch[] touches;

        public ButtonFromTouchAndNormalButtons(IInputInteractableConfiguration configuration, ITouch[] touches, IButton[] buttons)
        {
            this.Configuration = configuration;
            this.buttons = buttons;
            this.touches = touches;
        }

        /// <summary>
        /// Starts at 0, so the first Update runs once Time.frameCount is above zero.
        /// </summary>
        private int lastUpdatedFrame;

        public void Update()
        {
            // Aggregation runs at most once per frame; with both arrays empty the state never
            // changes. The edge flags are cleared only here, so they last the whole frame.
            if (Time.frameCount > lastUpdatedFrame)
            {
                OnButtonDown = false;
                OnButtonUp = false;

                bool isAnyButtonDown = false;
                bool isAnyButtonUp = false;

                for (var i = 0; i < buttons.Length; i++)
                {
                    if (buttons[i].IsButtonDown) isAnyButtonDown = true;
                    if (buttons[i].IsButtonUp) isAnyButtonUp = true;
                }

                for (var i = 0; i < touches.Length; i++)
                {
                    if (touches[i].IsTouching) isAnyButtonDown = true;
                    if (!touches[i].IsTouching) isAnyButtonUp = true;
                }
                
                lastUpdatedFrame = Time.frameCount;
                
                if (isAnyButtonDown) isAnyButtonUp = false; // button down always wins

                if (isAnyButtonDown && !IsButtonDown)
                {
                    IsButtonDown = true;
                    IsButtonUp = false;
                    OnButtonDown = true;
                    // The start time uses unscaled real time, while the duration below adds scaled
                    // deltaTime.
                    ButtonDownStart = Time.realtimeSinceStartup;
                    // This is zero on the press frame; the first increment comes on the next frame
                    // that is still held.
                    ButtonDownDuration = 0;
                }
                else if (isAnyButtonDown && IsButtonDown)
                {
                    ButtonDownDuration += Time.deltaTime;
                }

                // Only the change into the up state sets OnButtonUp, so a release held over
                // several frames fires it once.
                if (isAnyButtonUp && !IsButtonUp)
                {
                    IsButtonDown = false;
                    IsButtonUp = true;
                    OnButtonUp = true;
                }
            
            }
        }
    }
}
