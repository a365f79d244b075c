namespace Telrotra.Utils.Services
{
    /// <summary>
    /// Names the kinds of start-up bootstrapping a <see cref="BootstrapAttribute"/> can ask for.
    /// </summary>
    public static class Bootstrapper
    {
        public enum BootstrapType
        {
            /// <summary>
            /// Started by GlobalServiceLocator when it is created in play mode.
            /// </summary>
            GLOBAL
        }
    }
}
