/*
 * String names of NUF states, offered as inspector choices through ConstantTag and matched against
 * INUFState.StateType, which NUFState also uses as its save key.
 */
namespace Telrotra.Utils.NUF
{
    public class NUFStates
    {
        public const string FIRST_PIZZA_PARTY_STATE = "FIRST_PIZZA_PARTY_STATE";
        public const string FIRST_LEVEL_SELECT_STATE = "FIRST_LEVEL_SELECT_STATE";
        public const string HANGOUT_CUSTOMIZATION_STATE = "HANGOUT_CUSTOMIZATION_STATE";
        public const string REWARD_LOOP_STATE = "REWARD_LOOP_STATE";
        public const string SECOND_LEVEL_SELECT_STATE = "SECOND_LEVEL_SELECT_STATE";
        public const string SECOND_PIZZA_PARTY_STATE = "SECOND_PIZZA_PARTY_STATE";
        public const string THIRD_LEVEL_SELECT_STATE = "THIRD_LEVEL_SELECT_STATE";
        public const string COUPON_STATE = "COUPON_STATE";
        public const string STICKER_INFORMATION_STATE = "STICKER_INFORMATION_STATE";
        /// <summary>
        /// The value lacks the _STATE suffix, so matching and saved data use
        /// "NOTIFICATION_REQUEST".
        /// </summary>
        public const string NOTIFICATION_REQUEST_STATE = "NOTIFICATION_REQUEST";
        public const string FIRST_WAITING_CLOCK_STATE = "FIRST_WAITING_CLOCK_STATE";
        public const string NOT_STARTED = "NOT_STARTED";

    }
}
