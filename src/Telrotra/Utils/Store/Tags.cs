/*
 * Defines the tag names used by the store as string constants, together with a ready-made Tag for
 * each, and lists the names of those tags by reflection.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    public static class Tags
    {
        public const string NONE_TAG = "";
        public const string EXPOSE_IN_DEBUG_MENU_STRING = "exposeInDebugMenu";
        public const string STORE_TAG = "store";
        public const string INITIAL_TAG = "initial";
        public const string INSTANCED_TAG = "instanced";
        public const string TRACK_STRING = "track";
        public const string ANALYSE_TAG = "analyse";
		public const string SOFT_CURRENCY_STRING = "softcurrency";
		public const string HARD_CURRENCY_STRING = "hardcurrency";
        public const string BUYABLE_ITEM_STRING = "buyableItem";
		public const string UNLOCK_STRING = "unlock";
        public const string PICKUP_STRING = "pickup";

        public static readonly Tag NoneTag = new Tag(NONE_TAG);
        public static readonly Tag ExposeInDebugMenuTag = new Tag(EXPOSE_IN_DEBUG_MENU_STRING);
        public static readonly Tag StoreTag = new Tag(STORE_TAG);
        public static readonly Tag InitialTag = new Tag(INITIAL_TAG);
        public static readonly Tag InstancedTag = new Tag(INSTANCED_TAG);
        public static readonly Tag TrackTag = new Tag(TRACK_STRING);
        public static readonly Tag AnalyseTag = new Tag(ANALYSE_TAG);
		public static readonly Tag SoftCurrencyTag = new Tag(SOFT_CURRENCY_STRING);
		public static readonly Tag HardCurrencyTag = new Tag(HARD_CURRENCY_STRING);
        public static readonly Tag BuyableItemTag = new Tag(BUYABLE_ITEM_STRING);
		public static readonly Tag UnlockTag = new Tag(UNLOCK_STRING);
        public static readonly Tag PickupTag = new Tag(PICKUP_STRING);

        public static string[] GetAllTags()
        {
            var tags = new List<Tag>();

            // Const fields are literal rather than init-only, so the IsInitOnly test keeps only
            // the static readonly fields. Each such field must hold a Tag, or the cast throws.
            // Reflection does not guarantee that the fields come back in declaration order, so the
            // result order is not fixed.
            foreach (FieldInfo fieldInfo in typeof(Tags).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (fieldInfo.IsInitOnly)
                    tags.Add((Tag)fieldInfo.GetValue(null));
            }
            // Each Tag is turned back into text through its ToString, giving one string per
            // readonly field.
            var result = new string[tags.Count];
            for (int i = 0; i < tags.Count; i++)
            {
                result[i] = tags[i].ToString();
            }
            return result;
        }
    }
}
