using System;

namespace Telrotra.Utils.Extensions
{
    public static class DateTimeExtensions
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Seconds since 1970-01-01 UTC, with fractions. A local time is converted to UTC first;
        /// an unspecified kind is taken as UTC.
        /// </summary>
        public static double DateTimeToUnixTimeStamp(this DateTime dateTime)
        {
            if (dateTime.Kind == DateTimeKind.Local)
            {
                dateTime = dateTime.ToUniversalTime();
            }
            return (dateTime - UnixEpoch).TotalSeconds;
        }
    }
}
