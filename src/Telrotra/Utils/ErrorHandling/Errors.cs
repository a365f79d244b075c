/*
 * Holds the error type strings that Error objects carry and that ErrorPopupService compares and
 * looks up as dialog keys. Each value equals its constant's name.
 */
namespace Telrotra.Utils.ErrorHandling
{
    public class Errors
    {
        public const string NONE = "NONE";
        public const string NOT_IMPLEMENTED = "NOT_IMPLEMENTED";
        public const string TIME_OUT = "TIME_OUT";
        public const string NO_INTERNET_CONNECTION = "NO_INTERNET_CONNECTION";
        /// <summary>
        /// ErrorPopupService treats this type specially: no popup is shown, and the close callback
        /// runs at once with false.
        /// </summary>
        public const string USER_CANCELLED = "USER_CANCELLED";
        public const string SERVER_ERROR = "SERVER_ERROR";
        public const string INVALID_INPUT = "INVALID_INPUT";
        public const string INVALID_DATA = "INVALID_DATA";
        public const string INVALID_STATE = "INVALID_STATE";
        public const string INVALID_CONFIGURATION = "INVALID_CONFIGURATION";
		public const string USER_SWITCHED = "USER_SWITCHED";
        public const string NOT_INITIALIZED = "NOT_INITIALIZED";
        /// <summary>
        /// LoginError is built with this type, so login popups are looked up under it.
        /// </summary>
        public const string NOT_LOGGED_IN = "NOT_LOGGED_IN";
        public const string AUTHENTICATION_FAILED = "AUTHENTICATION_FAILED";
        public const string NO_LONGER_AVAILABLE = "NO_LONGER_AVAILABLE";
        public const string NOT_ALLOWED = "NOT_ALLOWED";
        public const string NOT_FOUND = "NOT_FOUND";
        public const string NOT_SUPPORTED = "NOT_SUPPORTED";
        public const string ALREADY_PUSHED = "ALREADY_PUSHED";
        public const string NO_REWARD_FOUND = "NO_REWARD_FOUND";
        public const string ACHIEVEMENT_NOT_COMPLETED = "ACHIEVEMENT_NOT_COMPLETED";
        public const string TOURNAMENT_NOT_COMPLETED = "TOURNAMENT_NOT_COMPLETED";
        public const string REWARD_ALREADY_CLAIMED = "REWARD_ALREADY_CLAIMED";
    }
}
