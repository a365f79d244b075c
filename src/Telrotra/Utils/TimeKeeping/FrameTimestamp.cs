using System;

namespace Telrotra.Utils.TimeKeeping
{
    /// <summary>
    /// When something happened: the frame number and the scaled time at that frame.
    /// </summary>
    [Serializable]
    public struct FrameTimestamp
    {
        public int Frame;
        public float Time;

        public static FrameTimestamp Create()
        {
            return new FrameTimestamp
            {
                Frame = UnityEngine.Time.frameCount,
                Time = UnityEngine.Time.time
            };
        }
    }
}
