/*
 * Callback receiving the level concerned, used by ILevelLoader.Load and
 * ILevelActivator.OnLevelStartedEvent.
 */
namespace Telrotra.Utils.GameService
{
    public delegate void LevelHandler(ILevelData level);
}
