// Stand-in of the Unity engine (UnityEngine.Assertions): the project imports the namespace but calls nothing in it, so
// the type that holds the namespace has no members.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
