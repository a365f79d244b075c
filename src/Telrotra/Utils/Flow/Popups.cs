/*
 * String keys naming popups; each value equals its constant's name.
 */
namespace Telrotra.Utils.Flow
{
    public class Popups
    {
        public const string AD_UNAVAILABLE = "AD_UNAVAILABLE";
        public const string TRY_AGAIN_LATER = "TRY_AGAIN_LATER";
        public const string GO_ONLINE = "GO_ONLINE";
    }
}
