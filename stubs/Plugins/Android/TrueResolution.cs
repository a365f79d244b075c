// Stand-in of the game's Android Java plug-in com.telrotra.trueresolution.TrueResolution, reached through
// AndroidJavaObject: the screen's real size in pixels, which on this host is the stand-in screen's.
using UnityEngine;

namespace com.telrotra.trueresolution
{
    public class TrueResolution
    {
        public void setContext(object activity) { }

        public float[] getTrueResolution() => new float[] { Screen.width, Screen.height };
    }
}
