namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// The music the game asks MusicService for. MusicAssetLibrary maps each to its music and
    /// stinger.
    /// </summary>
    public static class MusicIdentifiers
    {
        public const string NONE = "NONE";
        public const string STARTSCREEN = "STARTSCREEN";
        public const string HANGOUT = "HANGOUT";
        public const string SNACKPARTY = "SNACKPARTY";
        public const string RESULTSCREEN_VICTORY = "RESULTSCREEN_VICTORY";
        public const string RESULTSCREEN_FAILURE = "RESULTSCREEN_FAILURE";
    }
}
