namespace Telrotra.Utils.GameService
{
    /// <summary>
    /// Starts play in a loaded level and stops it. OnLevelStartedEvent is raised once play has
    /// really begun, which may be after ActivateLevel returns (an intro, a countdown).
    /// </summary>
    public interface ILevelActivator
    {
        event LevelHandler OnLevelStartedEvent;

        void ActivateLevel(ILevelData level);
        void StopActiveLevel();
    }
}
