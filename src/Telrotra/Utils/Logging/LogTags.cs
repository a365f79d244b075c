namespace Telrotra.Utils.Logging
{
    /// <summary>
    /// Tags for <see cref="LogUtil"/>, the same values as the literals written elsewhere.
    /// </summary>
    public static class LogTags
    {
        public const string SYSTEM = LogUtil.SYSTEM;
        public const string DATA = "[Data]";
    }
}
