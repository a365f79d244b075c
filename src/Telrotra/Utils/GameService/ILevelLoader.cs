namespace Telrotra.Utils.GameService
{
    /// <summary>
    /// Loads a level's content and calls back once it is there; CleanUp unloads it again.
    /// </summary>
    public interface ILevelLoader
    {
        /// <summary>
        /// The level loaded last, or null before the first load and after CleanUp.
        /// </summary>
        ILevelData LoadedLevel { get; }

        void Load(ILevelData level, LevelHandler onLoaded);
        void CleanUp();
    }
}
