// Stand-in of the Unity engine (UnityEngine.XR): no headset is attached.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled { get; set; }
    }
}
