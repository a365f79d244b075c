using Telrotra.Utils.Flow;

namespace Turtles
{
    /// <summary>
    /// Triggers when the game awards a level completion bonus.
    /// Use it to trigger other bonusses, like coupon snippets.
    /// </summary>
    public class CompletedLevelsEvent : FlowEvent
    {
        /// <summary>
        /// True for the NUF's first levels; the coupon service then skips snippets while a NUF
        /// state is running.
        /// </summary>
        public bool IsNufFirstLevels { get; }

        public CompletedLevelsEvent (bool isNufFirstLevels)
        {
            IsNufFirstLevels = isNufFirstLevels;
        }
    }
}
