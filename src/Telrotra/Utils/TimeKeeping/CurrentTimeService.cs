using System;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.TimeKeeping
{
    /// <summary>
    /// The clock that services read the current date and time from.
    /// </summary>
    public class CurrentTimeService : IService
    {
        public DateTime UTCNow => DateTime.UtcNow;
    }
}
