// Stand-in of the game's Android Java plug-in com.telrotra.bettergyro.BetterGyro, reached through AndroidJavaObject:
// the device's gyroscope, which here lies still. While it runs it reports the device's attitude in Unity's x, y, z, w
// order; stopped, it reports zeros, as the plug-in does before it has data.
using UnityEngine;

namespace com.telrotra.bettergyro
{
    public class BetterGyro
    {
        bool running;

        public void setContext(object activity) { }

        public bool startGyro() => running = true;

        public void stopGyro() => running = false;

        public void restartGyro() => running = true;

        public float[] getUnityQuaternion()
        {
            Quaternion attitude = running ? Input.gyro.attitude : new Quaternion(0, 0, 0, 0);
            return new[] { attitude.x, attitude.y, attitude.z, attitude.w };
        }
    }
}
