/*
 * Logs each state lifecycle callback with the state name, frame count and wall-clock seconds and
 * milliseconds, then forwards the call unchanged to the base implementation, including the
 * completion callbacks for starting and stopping.
 */
using System;
using Telrotra.Utils.NodeCore;

namespace Turtles
{
    public class DebugLogStateAction : StateAction
    {
        protected override void OnStateWillStart()
        {
            LogState("OnStateWillStart()");
            base.OnStateWillStart();
        }
    
        protected override void OnStateStarting(Action onCompleteCallback)
        {
            LogState("OnStateStarting()");
            base.OnStateStarting(onCompleteCallback);
        }

        protected override void OnStateStarted()
        {
            LogState("OnStateStarted()");
            base.OnStateStarted();
        }
    
        protected override void OnStateStopping(Action onCompleteCallback)
        {
            LogState("OnStateStopping()");
            base.OnStateStopping(onCompleteCallback);
        }

        protected override void OnStateStopped()
        {
            LogState("OnStateStopped()");
            base.OnStateStopped();
        }
    
        protected override void OnStateStoppingImmediately()
        {
            LogState("OnStateStoppingImmediately()");
            base.OnStateStoppingImmediately();
        }

        private void LogState(string text)
        {
            // Seconds and milliseconds come from two separate DateTime.Now reads; the frame count
            // tells apart callbacks that land in the same frame.
            UnityEngine.Debug.Log($"[DEBUG] Node: '{StateName}', {text}, f{UnityEngine.Time.frameCount}, t{System.DateTime.Now.Second}.{System.DateTime.Now.Millisecond}");
        }
    }
}
