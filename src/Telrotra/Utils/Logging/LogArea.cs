namespace Telrotra.Utils.Logging
{
    /// <summary>
    /// Tags for <see cref="LogUtil"/>, by the area of the code a message comes from.
    /// </summary>
    public static class LogArea
    {
        public const string System = LogUtil.SYSTEM;
    }
}
