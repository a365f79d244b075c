using System.Reflection;
using Telrotra.Utils.Data;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using static Turtles.Tests.Game.AppShellTestData;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Shared by the tests of the stickers and coupons (award and sheet, code retrieval,
    /// inventory, browser): the shipped screens' GUIDs and the flows they run in.
    /// </summary>
    internal static class CouponTestData
    {
        public const string AwardScreenGuid = "fb11d415354f4ecc82073a50a4c4b9d2";
        public const string PuzzleScreenGuid = "b1f35d70a6fb422d84c9050526645c0b";
        public const string InventoryScreenGuid = "b98e28469e2042e9af1c7e41f0e0484e";
        public const string BrowserScreenGuid = "0ac6385a0d164d1e91e2e2a982a51d61";

        /// <summary>
        /// ShowCouponSnippetAwardedStateAction, but pushing the reward flow a test built rather
        /// than one loaded by GUID (flow graphs are not shipped): the award pop-up and the sheet.
        /// </summary>
        public class ShowBuiltCouponRewardAction : ShowCouponSnippetAwardedStateAction
        {
            protected override void OnScopeWillStart()
            {
                FieldInfo field = typeof(ShowCouponSnippetAwardedStateAction).GetField("couponSnippetRewardStateMachine", BindingFlags.NonPublic | BindingFlags.Instance);
                var rewardStateMachine = (StateMachine)field.GetValue(this);
                // Read once, so the empty GUID counts as loaded and the flow set here is kept.
                _ = rewardStateMachine.StateMachineData;
                rewardStateMachine.StateMachineData = RewardFlow();
                base.OnScopeWillStart();
            }

            protected virtual StateMachineData RewardFlow()
            {
                return FlowTestData.Flow("CouponSnippetRewardFlow")
                    .State("Reward", Spawn(AwardScreenGuid, PuzzleScreenGuid))
                    .Build();
            }
        }

        public static CouponsService Coupons => GlobalServiceLocator.Instance.Get<CouponsService>();

        public static DataPacket CouponPacket => GlobalServiceLocator.Instance.Get<LocalDataManager>().GetDataPacket(CouponsService.COUPON_DATA);

        /// <summary>
        /// The snack party coupon being filled.
        /// </summary>
        public static CouponData ChallengeCoupon => Coupons.ChallengeCoupons[0];
    }
}
