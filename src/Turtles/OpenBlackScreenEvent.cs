/*
 * Event with an optional nullable Depth; omitting the argument leaves it null.
 */
using Telrotra.Utils.Events;

namespace Turtles
{
    public class OpenBlackScreenEvent : IEvent
    {
        /// <summary>
        /// Can be null
        /// </summary>
        public int? Depth { get; }

        public OpenBlackScreenEvent (int? depth = null)
        {
            Depth = depth;
        }
    }
}
