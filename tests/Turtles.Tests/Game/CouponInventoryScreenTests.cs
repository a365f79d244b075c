using System.Linq;
using I2.Loc;
using NUnit.Framework;
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.UI;
using static Turtles.Tests.Game.AppShellTestData;
using static Turtles.Tests.Game.CouponTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// The sticker inventory. The stickers button shows it, with the snack party's levels
    /// left for its texts; each card follows the device's connection through the web API
    /// service, which the hidden API_DATA keeps from starting here, so the first card built
    /// stops there and the list goes no further.
    /// </summary>
    internal class CouponInventoryScreenTests : EngineFixture
    {
        [Test]
        public void TheStickersButtonShowsTheInventory_WhoseFirstCardStopsAtTheHiddenWebApi()
        {
            using var log = new Log();
            FlowLayerStack stack = StartMainFlow(FlowTestData.Flow("CoreFlow")
                .State("Hub")
                .State("Stickers", Spawn(InventoryScreenGuid))
                .Link("Hub", "Stickers", FlowTestData.OnGlobalEvent<PressedStickersButtonEvent>(), FlowTestData.Rule<CanShowInventoryOverlay>("{}"))
                .Link("Stickers", "Hub", OnLayerEvent<CloseEvent>())
                .Build());
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new PressedStickersButtonEvent());
            Engine.Step(3);

            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Stickers"));
            var inventory = LocalizationManager.ParamManagers.OfType<CouponInventoryScreen>().Single();
            Assert.That(inventory.GetParameterValue(CouponInventoryScreen.PIZZA_PARTY_LEVEL_AMOUNT), Is.EqualTo("3"), "a first run has three levels to play");
            Assert.That(inventory.transform.Find("Content/CompletedHeader").gameObject.activeSelf, Is.False, "no sheet is full");
            Assert.That(inventory.GetComponentsInChildren<CouponInventoryElement>().Length, Is.EqualTo(1));
            Assert.That(log.Messages, Has.Some.Contains("NullReferenceException").And.Contains("at Turtles.CouponInventoryElement.Initialize("));

            Coupons.SelectCoupon(ChallengeCoupon);
            Click(Find<Button>("CouponInventoryScreen(Clone)/CloseButton"));
            Engine.Step(3);
            Assert.That(stack.Activator.CurrentState.Name, Is.EqualTo("Hub"));
            Assert.That(LocalizationManager.ParamManagers.OfType<CouponInventoryScreen>(), Is.Empty);
            Assert.That(Coupons.SelectedCoupon, Is.Null, "leaving clears the selection");
        }
    }
}
