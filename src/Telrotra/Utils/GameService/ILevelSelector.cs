namespace Telrotra.Utils.GameService
{
    /// <summary>
    /// Knows which level the next game session plays.
    /// </summary>
    public interface ILevelSelector
    {
        ILevelData CurrentLevel { get; }
    }
}
