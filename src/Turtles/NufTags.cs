/*
 * String constants naming NUF tags; they are registration keys in NufResourceService and inspector
 * choices through the ConstantTag attribute. The reward loop state waits on IN_HANGOUT_IDLE or
 * IN_REWARD_LOOP.
 */
using Telrotra.Utils.Attributes;
using UnityEngine;

namespace Turtles
{
    public class NufTags
    {
        public const string IN_HANGOUT = "IN_HANGOUT";
        public const string IN_HANGOUT_IDLE = "IN_HANGOUT_IDLE";
        public const string PIZZA_PARTY_HUD_CANVAS = "PIZZA_PARTY_HUD_CANVAS";
        public const string PIZZA_PARTY_IN_GAME = "PIZZA_PARTY_IN_GAME";
        public const string AUTHORIZATION_SCREEN = "AUTHORIZATION_SCREEN";
        public const string IN_COUPONS_INVENTORY = "IN_COUPONS_INVENTORY";
        public const string IN_REWARD_LOOP = "IN_REWARD_LOOP";
        public const string IN_LEVELSELECT = "IN_LEVELSELECT";
        public const string IN_COUPON_REMINDER = "IN_COUPON_REMINDER";
        public const string IN_CLOCK_REMINDER = "IN_CLOCK_REMINDER";
    }
}
