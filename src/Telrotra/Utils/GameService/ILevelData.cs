namespace Telrotra.Utils.GameService
{
    /// <summary>
    /// A level as the game session passes it between selector, loader and activator. What it
    /// holds is up to the game.
    /// </summary>
    public interface ILevelData
    {
    }
}
