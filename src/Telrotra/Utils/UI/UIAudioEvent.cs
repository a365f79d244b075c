using Telrotra.Utils.Events;

namespace Telrotra.Utils.UI
{
    /// <summary>
    /// Event payload. Duration defaults to 0 and Context to null. All values are fixed at
    /// construction.
    /// </summary>
    public class UIAudioEvent : IEvent
    {
        /// <summary>
        /// A string representation value of the ID of the audio type to trigger. 
        /// </summary>
        public string AudioType
        {
            get; private set;
        }

        /// <summary>
        /// The duration of the sound. This can be used to trigger a following event.
        /// </summary>
        public float Duration
        {
            get; private set;
        }

        /// <summary>
        /// Any context for the event
        /// </summary>
        public object Context
        {
            get; private set;
        }

        public UIAudioEvent(string audioType, float duration = 0f, object context = null)
        {
            AudioType = audioType;
            Context = context;
            Duration = duration;
        }
    }
}
