/*
 * Asks a native Android plugin for the device resolution, handing it the current Unity activity as
 * context at construction.
 */
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class ResolutionService : IBootstrapService
    {
        private AndroidJavaObject NativeResolution;

        public ResolutionService()
        {
            var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
            NativeResolution = new AndroidJavaObject("com.telrotra.trueresolution.TrueResolution");
            NativeResolution.Call("setContext", unityActivity);
        }

        public Vector2 GetTrueResolution()
        {
            var trueResolution = NativeResolution.Call<float[]>("getTrueResolution");
            // The first two entries of the plugin's float array become x and y.
            return new Vector2(trueResolution[0], trueResolution[1]);
        }
    }
}
