/*
 * Walks a first launch through the new-user flow by calling the services its steps react to, and
 * reads progress through Running, which asks NUFScopedService whether a named state is running.
 * Analytics are checked by noting ADBMobile.Calls.Count before a step and looking only at the
 * calls after it. DisposeLocator followed by a fresh Get acts as a relaunch, so later assertions
 * read what was saved. PartyHud builds a HUD by setting private fields through reflection, as
 * serialized scene data would.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.adobe.mobile;
using NUnit.Framework;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NUF;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// The new-user flow. A first launch goes into the guided first party with the first
    /// tutorial level; its first win leads to level select, whose animations lead to the hangout,
    /// where the tutorial opens LOCATION_06 until it is unlocked. Completed steps are kept, and the
    /// tutorial's screen lookups find the screens that are there.
    /// </summary>
    internal class NewUserFlowTests : EngineFixture
    {
        private static bool Running(string state) => GlobalServiceLocator.Instance.Get<NUFScopedService>().IsRunningState(state);

        [Test]
        public void AFirstLaunchIsGuidedThroughTheFirstParty_LevelSelect_AndUnlockingASpot()
        {
            // TrackState calls made before this point are skipped below, so only the states
            // entered during this test are matched.
            int analytics = ADBMobile.Calls.Count;
            // The first scene reaches the locator, which starts the bootstrap services.
            GlobalServiceLocator.Instance.Get<NUFScopedService>();
            Engine.Step(2);
            var snackParty = GlobalServiceLocator.Instance.Get<SnackPartyService>();
            Assert.That(Running("FIRST_PIZZA_PARTY_STATE"), Is.True);
            Assert.That(GlobalServiceLocator.Instance.Get<LevelManagerProviderService>().DesiredLevelManager, Is.EqualTo(typeof(SnackPartyService)));
            Assert.That(snackParty.Level.GUID, Is.EqualTo(SnackPartyTestData.Nuf1), "the first tutorial level is set");

            // The result screen stores the first win.
            GlobalServiceLocator.Instance.Get<LevelSavingService>().SetHighscore(SnackPartyTestData.Nuf1, 120);
            // Storing a high score for the first tutorial level moves the tutorial on. The tuple
            // checks both states in one assertion: the old state stopped and the next one running.
            Assert.That((Running("FIRST_PIZZA_PARTY_STATE"), Running("FIRST_LEVEL_SELECT_STATE")), Is.EqualTo((false, true)));
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new LevelSelectAnimationsFinishedEvent());
            Engine.Step(35);
            Assert.That((Running("FIRST_LEVEL_SELECT_STATE"), Running("HANGOUT_CUSTOMIZATION_STATE")), Is.EqualTo((false, true)));

            // The hangout, with its spot.
            var stack = new GameObject("HangoutFlow").AddComponent<FlowLayerStack>();
            stack.StateMachine.StateMachineData = FlowTestData.Flow("HangoutFlow")
                .State("Hub", FlowTestData.Action<NufTagAction>("{\"tag\":\"" + NufTags.IN_HANGOUT + "\"}"))
                .Build();
            // The first HangoutCustomizable in the loaded prefab is the spot that the tutorial is
            // expected to select.
            var spot = Object.Instantiate(Resources.Load<GameObject>("Hangout/MemorabiliaGroup")).GetComponentInChildren<HangoutCustomizable>();
            var hangout = GlobalServiceLocator.Instance.Get<CustomizableHangoutService>();
            // At 60 frames a second, as the pause test's 30 frames for 0.5 s shows, 20 frames is
            // about 0.33 s, short of the half second. After the second wait, 40 frames is about
            // 0.67 s, past it.
            Engine.Step(20);
            Assert.That(hangout.IsCustomizing, Is.False, "half a second passes in the hangout first");
            Engine.Step(20);
            Assert.That(hangout.SelectedCustomizable, Is.SameAs(spot));

            hangout.UnlockCustomizableAndApply(HangoutCustomizableLocations.LOCATION_06);
            Assert.That((Running("HANGOUT_CUSTOMIZATION_STATE"), Running("REWARD_LOOP_STATE")), Is.EqualTo((false, true)));
            // Is.SupersetOf allows other TrackState names in any order, so only the presence of
            // the four state names is checked.
            Assert.That(ADBMobile.Calls.Skip(analytics).Where(c => c.Method == "TrackState").Select(c => c.Name),
                Is.SupersetOf(new[] { "FIRST_PIZZA_PARTY_STATE", "FIRST_LEVEL_SELECT_STATE", "HANGOUT_CUSTOMIZATION_STATE", "REWARD_LOOP_STATE" }));

            // Getting the service again after disposing the locator restarts the services, which
            // then read the steps saved as completed in the first run.
            DisposeLocator();
            GlobalServiceLocator.Instance.Get<NUFScopedService>();
            Engine.Step(2);
            Assert.That((Running("FIRST_PIZZA_PARTY_STATE"), Running("REWARD_LOOP_STATE")), Is.EqualTo((false, true)), "the next launch goes on where the tutorial was left");
        }

        private static void SetField(object target, string field, object value)
        {
            // If the field is not found, GetField returns null and SetValue throws a
            // NullReferenceException, so a renamed field fails the test here.
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        /// <summary>
        /// A party HUD as its scene holds it: its canvas registered as a tutorial resource.
        /// </summary>
        private static Canvas PartyHud()
        {
            var hud = new GameObject("PizzaPartyHud");
            // Unity does not run Awake or OnEnable on components of an inactive object. The
            // registration component added below therefore first runs only after its resources
            // list is set, once the object is activated.
            hud.SetActive(false);
            var canvas = hud.AddComponent<Canvas>();
            var resource = new NufResourceService.NufResource();
            SetField(resource, "component", canvas);
            SetField(resource, "identifier", NufTags.PIZZA_PARTY_HUD_CANVAS);
            SetField(hud.AddComponent<NufResourceRegistrationComponent>(), "resources", new List<NufResourceService.NufResource> { resource });
            hud.SetActive(true);
            return canvas;
        }

        [Test]
        public void TheTutorialFindsTheHudOfTheCurrentParty_NotOneThatIsGone()
        {
            var resources = GlobalServiceLocator.Instance.Get<NufResourceService>();
            // Unity's Destroy takes effect at the end of the frame, hence the step. The lookup
            // must then return the second canvas, not the destroyed one.
            Object.Destroy(PartyHud().gameObject);
            Engine.Step();

            // A replayed party loads its HUD anew.
            Canvas replayed = PartyHud();
            Assert.That(resources.GetResourceFromTag(NufTags.PIZZA_PARTY_HUD_CANVAS), Is.SameAs(replayed));
        }

        [Test]
        public void FinishingTheCouponStep_StartsTheStickerInformationStepOnce()
        {
            // The tutorial was left at its coupon step.
            SnackPartyTestData.CompleteTutorial();
            // Only these three steps are reset and the rest stay completed, so on restart the
            // tutorial resumes at the coupon step.
            foreach (string step in new[] { "COUPON_STATE", "NOTIFICATION_REQUEST", "STICKER_INFORMATION_STATE" })
            {
                GlobalServiceLocator.Instance.Get<NUFScopedService>().GetState(step).ResetCompletion();
            }
            DisposeLocator();
            GlobalServiceLocator.Instance.Get<NUFScopedService>();
            Engine.Step(2);
            Assert.That(Running("COUPON_STATE"), Is.True);

            // Counting from here means the expected count of 1 covers only tracking caused by
            // entering the coupons inventory.
            int analytics = ADBMobile.Calls.Count;
            var stack = new GameObject("CouponsFlow").AddComponent<FlowLayerStack>();
            stack.StateMachine.StateMachineData = FlowTestData.Flow("CouponsFlow")
                .State("Inventory", FlowTestData.Action<NufTagAction>("{\"tag\":\"" + NufTags.IN_COUPONS_INVENTORY + "\"}"))
                .Build();
            Engine.Step(3);
            Assert.That(ADBMobile.Calls.Skip(analytics).Count(c => c.Method == "TrackState" && c.Name == "STICKER_INFORMATION_STATE"), Is.EqualTo(1));
        }
    }
}
