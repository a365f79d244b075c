using System;

namespace Telrotra.Utils.Services
{

    /// <summary>
    /// This interface defines events that are invoked when a callback is called. Useful to e.g. update state with Unity's logic.
    /// </summary>
	public interface ICallbackService : IService
	{
        /// <summary>
        /// Each event mirrors the Unity callback of the same name, so handlers run on the main
        /// thread at that point in the frame.
        /// </summary>
        event Action           GUIEvent            ;
        event Action<bool>     ApplicationFocusEvent;
        /// <summary>
        /// The flag is true when pausing and false when resuming.
        /// </summary>
        event Action<bool>     ApplicationPauseEvent;
        event Action           ApplicationQuitEvent;
        event Action           RenderObjectEvent   ;
        event Action           DrawGizmosEvent     ;
        event Action           UpdateEvent         ;
        event Action           FixedUpdateEvent    ;
        event Action           LateUpdateEvent     ;
    }
}
