namespace Telrotra.Utils.Logging
{
    /// <summary>
    /// Tags for <see cref="LogUtil"/>, by the channel a message belongs to.
    /// </summary>
    public static class LogChannels
    {
        public const string SYSTEM = LogUtil.SYSTEM;
        public const string UI = "[UI]";
        /// <summary>
        /// Setup problems that an automated (Jenkins) build should report.
        /// </summary>
        public const string JENKINS = "[Jenkins]";
    }
}
