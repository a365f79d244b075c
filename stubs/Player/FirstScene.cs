// Stand-in of the Unity player: the first scene. Scenes are engine assets and are not written, so it is loaded
// empty, and what its objects would do at start, reaching the global service locator, is done here.
using System.Linq;
using Telrotra.Utils.Services;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class FirstScene
    {
        public const string Name = "Boot";

        public static void Load()
        {
            SceneManager.LoadScene(Name, LoadSceneMode.Single);
            // The first scene's objects reach the global service locator, which starts every bootstrap service.
            _ = GlobalServiceLocator.Instance;
        }

        /// <summary>The services the locator holds at the end of the run.</summary>
        public static string Report()
        {
            var started = GlobalServiceLocator.Instance.InstantiatedServices.Select(s => s.Key.FullName);
            return "Services started: " + string.Join(", ", started) + "\n" + GlobalServiceLocator.Instance.Log();
        }
    }
}
