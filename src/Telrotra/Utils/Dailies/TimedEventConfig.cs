/*
 * Holds the settings of one timed event: a type string, an optional start and end, a reset
 * interval in seconds and an optional reset moment. The constructor stores all five values as
 * given, without checks, and the read-only properties only return them. Nothing can change them
 * afterwards, so one instance can be shared between readers.
 */
using System;

namespace Telrotra.Utils.Dailies
{
    public class TimedEventConfig
    {
        private readonly string eventType;
        private readonly DateTime? startDateTime;
        private readonly DateTime? endDateTime;
        private readonly int resetsAfterSeconds;
        private readonly DateTime? resetsAtTime;

        public string EventType =>
            eventType;

        public DateTime? StartDateTime =>
            startDateTime;

        public DateTime? EndDateTime =>
            endDateTime;

        public int ResetsAfterSeconds =>
            resetsAfterSeconds;

        public DateTime? ResetsAtTime =>
            resetsAtTime;

        public TimedEventConfig(string eventType, DateTime? startDateTime, DateTime? endDateTime,
            int resetsAfterSeconds, DateTime? resetsAtTime)
        {
            this.eventType = eventType;
            this.startDateTime = startDateTime;
            this.endDateTime = endDateTime;
            this.resetsAfterSeconds = resetsAfterSeconds;
            this.resetsAtTime = resetsAtTime;
        }
    }
}
