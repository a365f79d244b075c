/*
 * Merges several IButtons into one logical button, which is down while any of them is down. It
 * only reads the wrapped buttons' IsButtonDown and IsButtonUp and never calls their Update, so
 * they must be refreshed earlier in the frame. The merged state is recomputed at most once per
 * frame. Its edge flags are set only on transitions, and its hold time is tracked across frames.
 */
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public class AnyButton : IButton
    {
        public IInputInteractableConfiguration Configuration { get; }
        /// <summary>
        /// These are the wrapped buttons. An empty array leaves every state unchanged, because
        /// neither the down path nor the up path ever triggers.
        /// </summary>
        readonly IButton[] buttons;
        
        public bool IsButtonDown { get; private set; }
        public bool IsButtonUp { get; private set; }
        public bool OnButtonDown { get; private set; }
        public bool OnButtonUp { get; private set; }
        public bool Exists => true;

        public float ButtonDownDuration { get; private set; }
        public float ButtonDownStart { get; private set; }

        public AnyButton(IInputInteractableConfiguration configuration, params IButton[] buttons)
        {
            Configuration = configuration;
            this.buttons = buttons;
        }

        int lastUpdatedFrame;

        public void Update()
        {
            // The edge flags are cleared only with the refresh, so a second call in the same
            // frame keeps them.
            if (Time.frameCount > lastUpdatedFrame)
            {
                OnButtonDown = false;
                OnButtonUp = false;

                bool down = false;
                bool up = false;
                for (int i = 0; i < buttons.Length; i++)
                {
                    // if any button is down that will override all ups
                    if (buttons[i].IsButtonDown)
                    {
                        down = true;
                    }

                    if (buttons[i].IsButtonUp)
                    {
                        up = true;
                    }
                }
                lastUpdatedFrame = Time.frameCount;

                // A button that is down wins over any that are up, so a mixed frame counts as
                // held.
                if (down)
                {
                    up = false;
                }

                // On the rising edge, the start time is taken from realtimeSinceStartup. After
                // that, the duration builds up from Time.deltaTime, but only on frames where this
                // Update actually runs.
                if (down && !IsButtonDown)
                {
                    IsButtonDown = true;
                    IsButtonUp = false;
                    OnButtonDown = true;
                    ButtonDownStart = Time.realtimeSinceStartup;
                    ButtonDownDuration = 0;
                }
                else if(down && IsButtonDown)
                {
                    ButtonDownDuration += Time.deltaTime;
                }

                // IsButtonUp starts false, so the first refreshed frame with every button up and
                // none down raises OnButtonUp once.
                if (up && !IsButtonUp)
                {
                    IsButtonDown = false;
                    IsButtonUp = true;
                    OnButtonUp = true;
                }
            }
        }
    }
}
