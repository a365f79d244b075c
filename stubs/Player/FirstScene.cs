// Stand-in of the Unity player: the first scene. Scenes are engine assets and are not written, so it is loaded
// empty and its root objects are created as Unity would create them from the scene file.
using System.Linq;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using Turtles;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class FirstScene
    {
        public const string Name = "Boot";

        public static void Load()
        {
            SceneManager.LoadScene(Name, LoadSceneMode.Single);
            // The root flow's graph is an engine asset that is not written, so the FlowLayerStack starts no flow;
            // its Awake reaches the global service locator, which starts every bootstrap service.
            new GameObject("InitializingApplication").AddComponent<InitializingApplication>();
            new GameObject("FlowLayerStack").AddComponent<FlowLayerStack>();
        }

        /// <summary>The snack-party challenge set and coupon the game holds (after a first run, read back from its
        /// saved data), and the services the locator holds at the end of the run.</summary>
        public static string Report()
        {
            GlobalServiceLocator locator = GlobalServiceLocator.Instance;
            var challenges = locator.Get<PlayerProgressionService>().SnackParty.AvailableLevelIDs;
            var coupon = locator.Get<CouponsService>().ChallengeCoupons[0];
            var started = locator.InstantiatedServices.Select(s => s.Key.FullName);
            return "Snack-party challenge set: " + string.Join(", ", challenges) + ", coupon " + coupon?.Guid + "\n" + "Services started: " + string.Join(", ", started) + "\n" + locator.Log();
        }
    }
}
