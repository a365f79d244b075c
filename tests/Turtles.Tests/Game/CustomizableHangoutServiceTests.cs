/*
 * Covers hangout customisation through CustomizableHangoutService, whose state must survive
 * DisposeLocator, which is used here as an app restart. The first test checks that nothing is
 * unlocked at first and that an unlock reloads. The second builds a HangoutFlow whose Shop state
 * spawns the purchase screen while customising is active. It taps a spot and pays with one key and
 * 25 coins through the screen's item buttons. It then checks the wallet, the spot's equipped item,
 * the analytics actions and the saved purchase after a restart.
 */
using System.Linq;
using com.adobe.mobile;
using NUnit.Framework;
using Telrotra.Utils.DefaultActions;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Hangout customisation. A first run starts with every spot locked, and a spot
    /// unlocked with a key stays unlocked on the device. In the shop a key unwraps the tapped spot
    /// and coins buy and equip its items.
    /// </summary>
    internal class CustomizableHangoutServiceTests : EngineFixture
    {
        /// <summary>
        /// The GUID database entry of the shipped shop screen.
        /// </summary>
        internal const string PurchaseScreenGuid = "7e7466d268024afcb536efe071915065";

        [Test]
        public void AFirstRunHasEverySpotLocked_AndAnUnlockIsKeptAfterARestart()
        {
            // The service is created on first request, with no saved data behind it yet.
            var hangout = GlobalServiceLocator.Instance.Get<CustomizableHangoutService>();
            Assert.That(hangout, Is.Not.Null, "a first run, with nothing saved, builds the service");
            Assert.That(hangout.IsUnlocked(HangoutCustomizableLocations.LOCATION_06), Is.False);

            hangout.UnlockCustomizable(HangoutCustomizableLocations.LOCATION_06);

            // Disposing the locator drops every service instance, so the next Get builds a new one
            // that can only know the unlock through saved data.
            DisposeLocator();
            var next = GlobalServiceLocator.Instance.Get<CustomizableHangoutService>();
            Assert.That(next, Is.Not.SameAs(hangout));
            Assert.That(next.IsUnlocked(HangoutCustomizableLocations.LOCATION_06), Is.True);
            // Only the unlocked spot is kept; its neighbour and the full set stay locked.
            Assert.That(next.IsUnlocked(HangoutCustomizableLocations.LOCATION_01), Is.False);
            Assert.That(next.AreAllCustomizablesUnlocked(), Is.False);
        }

        [Test]
        public void InTheShop_AKeyUnwrapsTheTappedSpot_AndCoinsBuyAndEquipAnItem()
        {
            const string location = HangoutCustomizableLocations.LOCATION_06;
            var wallet = GlobalServiceLocator.Instance.Get<TurtleCurrencyService>();
            // One key and 25 coins fund exactly one unwrap and one 20-coin item, with 5 coins left
            // over.
            wallet.RewardKeys(1);
            wallet.RewardCoins(25);
            var hangout = GlobalServiceLocator.Instance.Get<CustomizableHangoutService>();
            var stack = new GameObject("HangoutFlow").AddComponent<FlowLayerStack>();
            // Hub moves to Shop while IsCustomisingMemorabiliaRule holds and back once it no
            // longer does, so tapping a spot opens the shop and ending customisation closes it.
            stack.StateMachine.StateMachineData = FlowTestData.Flow("HangoutFlow")
                .State("Hub")
                .State("Shop", FlowTestData.Action<SpawnScopedPrefabsAction>("{\"prefabSets\":[],\"prefabs\":[\"" + PurchaseScreenGuid + "\"],\"platformOverrides\":[]}"))
                .Link("Hub", "Shop", FlowTestData.Rule(new IsCustomisingMemorabiliaRule()))
                .Link("Shop", "Hub", FlowTestData.Rule<IsCustomisingMemorabiliaRule>("{\"inverted\":true}"))
                .Build();
            // The spot, in a group that is already available.
            var spot = Object.Instantiate(Resources.Load<GameObject>("Hangout/MemorabiliaGroup")).GetComponentInChildren<HangoutCustomizable>();
            Engine.Step(2);
            // The analytics call count is snapshotted so the check at the end looks only at calls
            // made by the shop.
            int analytics = ADBMobile.Calls.Count;

            // The touch lands on the spot (PlayerTapExecutor's raycast, which the stand-in can't hit).
            spot.Tap(Vector3.zero, null);
            Engine.Step(2);
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Shop"));
            var screen = Object.FindObjectOfType<CustomizableHangoutPurchaseScreen>();
            var items = screen.GetComponentsInChildren<CustomizableHangoutPurchaseElement>();
            // The shop lists the tapped spot's two items in this order. Index 0 and 1 below refer
            // to them.
            Assert.That(items.Select(e => e.Memorabilia.Identifier), Is.EqualTo(new[] { "LOCATION_06_MEMORABILIA_01", "LOCATION_06_MEMORABILIA_02" }));
            Assert.That(items.Select(e => e.GetComponentInChildren<TMPro.TextMeshProUGUI>().text), Is.EqualTo(new[] { "1", "20" }), "the wrapped spot's own item costs a key");

            // Before the spot is unwrapped, the 20-coin item's button does nothing.
            items[1].GetComponentInChildren<Button>().onClick.Invoke();
            Assert.That(wallet.Coins, Is.EqualTo(25), "nothing is sold for a wrapped spot");
            // Paying the key unwraps the spot (keys 1 → 0) and equips its first item.
            items[0].GetComponentInChildren<Button>().onClick.Invoke();
            Engine.Step(2);
            Assert.That((hangout.IsUnlocked(location), spot.Unlocked, wallet.Keys), Is.EqualTo((true, true, 0)));
            Assert.That(spot.MemorabiliaIdentifier, Is.EqualTo("LOCATION_06_MEMORABILIA_01"));

            // Buying the second item costs 20 coins: 25 − 20 leaves 5.
            items[1].GetComponentInChildren<Button>().onClick.Invoke();
            Engine.Step(3);
            Assert.That(wallet.Coins, Is.EqualTo(5));
            Assert.That(hangout.IsPurchased(location, "LOCATION_06_MEMORABILIA_02"), Is.True);
            Assert.That(spot.MemorabiliaIdentifier, Is.EqualTo("LOCATION_06_MEMORABILIA_02"), "the bought item is swapped in");
            items[0].GetComponentInChildren<Button>().onClick.Invoke();
            Engine.Step(3);
            Assert.That((spot.MemorabiliaIdentifier, wallet.Coins), Is.EqualTo(("LOCATION_06_MEMORABILIA_01", 5)), "an owned item is equipped again for free");
            // Only the unwrap and the coin purchase are tracked as actions. The refused click and
            // the free re-equip add none.
            Assert.That(ADBMobile.Calls.Skip(analytics).Where(c => c.Method == "TrackAction").Select(c => c.Name),
                Is.EqualTo(new[] { "ItemUnlocked", "ItemPurchased" }));

            // Closing ends customisation, so the inverted rule returns the flow to Hub.
            screen.GetComponentsInChildren<Button>().Single(b => b.name == "CloseButton").onClick.Invoke();
            Engine.Step(2);
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Hub"));
            // Unity's overloaded == reports a destroyed object as null, which a plain Is.Null on
            // the reference would not.
            Assert.That(screen == null, Is.True, "the shop closes with its state");

            // After a restart, the purchase and the choice of item 01 are both read back from
            // saved data.
            DisposeLocator();
            var next = GlobalServiceLocator.Instance.Get<CustomizableHangoutService>();
            Assert.That(next.IsPurchased(location, "LOCATION_06_MEMORABILIA_02"), Is.True);
            Assert.That(next.EquipedMemorabilia(location), Is.EqualTo("LOCATION_06_MEMORABILIA_01"));
        }
    }
}
