// Stand-in of the Unity engine (UnityEngine.Android): this host asks for no runtime permissions, so each reads as granted.
namespace UnityEngine.Android
{
    public struct Permission
    {
        public static bool HasUserAuthorizedPermission(string permission) => true;
        public static void RequestUserPermission(string permission) { }
    }
}
