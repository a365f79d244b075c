/*
 * Defines the events that flows react to. Each FlowEvent subclass is an empty marker told apart
 * only by its type, which is what FlowEventRule subscribes to. The two state events carry the
 * IState that FlowLayerStack republishes on GlobalEvents when a state starts or stops.
 */
using Telrotra.Utils.Events;
using Telrotra.Utils.NodeCore;

namespace Telrotra.Utils.Flow
{
    /// <summary>
    /// Abstract, so only a concrete marker type can be chosen in a rule or raised.
    /// </summary>
    public abstract class FlowEvent : IEvent
    {
    }

    public class NextEvent : FlowEvent
    {
    }

    public class BackEvent : FlowEvent
    {
    }
    
    public class CloseEvent : FlowEvent
    {
    }

    public class NoEvent : FlowEvent
    {
    }

    public class YesEvent : FlowEvent
    {
    }

    public class SkipEvent : FlowEvent
    {
    }
    
    public class RetryEvent : FlowEvent
    {
    }

    public class WinEvent : FlowEvent
    {
    }

    public class LoseEvent : FlowEvent
    {
    }

    public class FinishedAnimationEvent : FlowEvent
    {
    }

    public class StartGameEvent : FlowEvent
    {
    }
    
    public class GameSceneLoadedEvent : FlowEvent
    {
    }

    public class GameSceneStartedEvent : FlowEvent
    {
    }

    public class RestartEvent : FlowEvent
    {
    }
    
    public class QuitEvent : FlowEvent
    {
    }
    
    public class OnStateEnteredEvent : IEvent
    {
        public readonly IState State;

        public OnStateEnteredEvent(IState state)
        {
            State = state;
        }
    }

    public class OnStateExitedEvent : IEvent
    {
        public readonly IState State;

        public OnStateExitedEvent(IState state)
        {
            State = state;
        }
    }
}
