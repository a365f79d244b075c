/*
 * Builds a hangout scene from a tagged spawnpoint and a memorabilia group, then starts a
 * HangoutFlow whose Hub places the player's gyro camera and whose Popup locks it. It also starts a
 * player brain flow whose camera actions are injected with the placed actor's executors. It checks
 * where the player lands and that the spot badges use its camera. It checks that the spot in view
 * comes forward, that SettingsButtonEvent and CloseEvent lock and unlock the brain through the
 * popup, and that re-entering Hub keeps the same player.
 */
using NUnit.Framework;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// The hangout hub. Entering it spawns the player actor with its camera executors at
    /// the scene's spawnpoint and turns the spots' badges to it; the camera brings the spots in
    /// view forward, and a popup state locks the camera for its scope.
    /// </summary>
    internal class HangoutHubTests : EngineFixture
    {
        [Test]
        public void EnteringTheHub_PlacesThePlayerAtTheSpawnpoint_WhoseCameraSeesTheSpotsAndLocksForAPopup()
        {
            // The scene: the spawnpoint, a tagged entity, and a shelf spot 4 m in front of it.
            var spawnpoint = new GameObject("PlayerSpawnpoint");
            // Unity defers Awake and OnEnable of components added to an inactive object, so the
            // tags written next are in place before either runs when the object is activated.
            spawnpoint.SetActive(false);
            spawnpoint.transform.position = new Vector3(2, 1.5f, -3);
            JsonUtility.FromJsonOverwrite("{\"nufEntityTags\":[\"PLAYER_SPAWNPOINT\"]}", spawnpoint.AddComponent<NUFMonoBehaviourEntity>());
            spawnpoint.SetActive(true);
            var group = Object.Instantiate(Resources.Load<GameObject>("Hangout/MemorabiliaGroup"));
            // The group sits on +z from the spawnpoint at z = −3, which is why facing
            // Vector3.forward means facing away from the player.
            group.transform.position = new Vector3(2, 1.5f, 1);
            var spot = group.GetComponentInChildren<HangoutCustomizable>();
            // One step lets the spawnpoint and spot register before the flow looks for them.
            Engine.Step();

            var events = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            var hub = new GameObject("HangoutFlow").AddComponent<FlowLayerStack>();
            // Hub enters Popup on a global SettingsButtonEvent and leaves it on a global
            // CloseEvent.
            hub.StateMachine.StateMachineData = FlowTestData.Flow("HangoutFlow")
                .State("Hub", new PlaceGyroCameraAction())
                .State("Popup", new ScopedLockPlayerCameraAction())
                .Link("Hub", "Popup", FlowTestData.OnGlobalEvent<SettingsButtonEvent>())
                .Link("Popup", "Hub", FlowTestData.OnGlobalEvent<CloseEvent>())
                .Build();
            Engine.Step(3);

            Actor player = GlobalServiceLocator.Instance.Get<PlayerService>().PlayerActor;
            Assert.That(player.ActorType, Is.EqualTo(ActorType.PLAYER));
            // The player is placed exactly on the spawnpoint's position.
            Assert.That(player.transform.position, Is.EqualTo(new Vector3(2, 1.5f, -3)));
            Camera playerCamera = player.GetComponentInChildren<Camera>();
            Canvas badge = spot.GetComponentInChildren<HangoutCustomizableUI>().GetComponentInChildren<Canvas>(true);
            Assert.That(badge.worldCamera, Is.SameAs(playerCamera), "the spot's badges render with the placed player's camera");
            Assert.That(Vector3.Angle(badge.transform.forward, Vector3.forward), Is.LessThan(0.01f), "and face away from the player");
            Assert.That(GlobalServiceLocator.Instance.Get<GyroHelperService>().Initialised, Is.False, "the still stand-in gyroscope is first read 1.5 s after start");

            // The player actor's brain, whose flow is not shipped: the per-frame camera actions over
            // the actor's executors.
            var brain = new GameObject("PlayerBrain").AddComponent<FlowLayerStack>();
            // Looking runs the camera input and look-at actions; Locked replaces them with the
            // lock action. LockCameraEvent and UnlockCameraEvent switch between the two.
            brain.StateMachine.StateMachineData = FlowTestData.Flow("PlayerBrain", false)
                .State("Looking", new ScopedARCameraInputAction(), new ScopedLookAtMemorabiliaAction())
                .State("Locked", new ScopedLockCameraAction())
                .Link("Looking", "Locked", FlowTestData.OnGlobalEvent<LockCameraEvent>())
                .Link("Locked", "Looking", FlowTestData.OnGlobalEvent<UnlockCameraEvent>())
                .Build();
            // The brain's actions get the executors of this player actor, so they steer the camera
            // that was placed and checked above.
            brain.Initialize(null, injector =>
            {
                injector.Bind<GyroCameraExecutor>().ToInstance(player.GetExecutor<GyroCameraExecutor>());
                injector.Bind<LookAtMemorabiliaExecutor>().ToInstance(player.GetExecutor<LookAtMemorabiliaExecutor>());
            });
            Engine.Step(2);
            Animator holder = spot.transform.Find("MemorabiliaHolder").GetComponent<Animator>();
            // The Appear flag is read through its hashed name on the holder's Animator.
            Assert.That(holder.GetBool(Animator.StringToHash("Appear")), Is.True, "the spot in view comes forward");

            // Entering Popup starts ScopedLockPlayerCameraAction, and the brain is expected to
            // follow into Locked.
            events.Invoke(new SettingsButtonEvent());
            Engine.Step(2);
            Assert.That(brain.Activator.CurrentState.Name, Is.EqualTo("Locked"));
            events.Invoke(new CloseEvent());
            Engine.Step(2);
            Assert.That(hub.Activator.CurrentState.Name, Is.EqualTo("Hub"));
            // Leaving Popup ends the lock's scope, so the brain goes back to Looking.
            Assert.That(brain.Activator.CurrentState.Name, Is.EqualTo("Looking"), "leaving the popup unlocks the camera");
            // Hub's placement action runs again on re-entry but reuses the player actor already
            // created.
            Assert.That(GlobalServiceLocator.Instance.Get<PlayerService>().PlayerActor, Is.SameAs(player), "re-entering the hub places the same player");
        }
    }
}
