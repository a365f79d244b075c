// Stand-in of the Unity engine (UnityEngine.XR): the project imports the namespace but calls nothing in it, so the
// type that holds the namespace has no members.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
    }
}
