#region

using Telrotra.Utils.Events;

#endregion

namespace Telrotra.Utils.Actors
{
    /// <summary>
    /// A class representing a Changed State log event, logged whenever the biomechanic or brain state has changed.
    /// </summary>
    public class ActorStateHistoryEvent : IEvent
    {
        public readonly ActorStateHistoryType Type;
        public readonly string LogText;
        /// <summary>
        /// Null unless set; StateInfo then lists these strings instead of animator parameters.
        /// </summary>
        public readonly string[] MetaDataOverride;

        /// <param name="type">An ActorStateHistoryType</param>
        /// <param name="logText">Primary log text to show.</param>
        /// <param name="metaDataOverride">Optional userdefined metadata that will be included in every log entry.</param>
        public ActorStateHistoryEvent(ActorStateHistoryType type, string logText, string[] metaDataOverride = null)
        {
            Type = type;
            LogText = logText;
            MetaDataOverride = metaDataOverride;
        }
    }
}
