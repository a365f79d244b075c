/*
 * Pairs an action with a timestamp, in seconds of tween time remaining, which TweenBehaviour
 * compares to decide when to invoke it; a null action is skipped.
 */
using System;

namespace Turtles
{
    public class TweenCallback
    {
        public float TimeStamp
        {
            get
            {
                return timeStamp;
            }
        }
        private float timeStamp;
        private Action callback;

        public TweenCallback(float timeStamp, Action callback)
        {
            this.timeStamp = timeStamp;
            this.callback = callback;
        }

        public void Invoke()
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}
