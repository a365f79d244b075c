/*
 * Holds coupon tuning data as a ScriptableObject asset that also implements IService: a snippet
 * range, a reward time range, a snippet count, coupon images and a gradient for coloring coupon
 * codes. GetCouponImage falls back to the first image on a bad index, and GetColoredCouponCode
 * turns a code into rich-text color runs.
 */
using Telrotra.Utils.Services;
using System.Text;
using UnityEngine;

namespace Turtles
{
    [CreateAssetMenu(fileName = "Coupon Snippet Settings", menuName = "Settings/Coupon Snippet Settings", order = 1)]
    public class CouponSnippetSettings : ScriptableObject, IService
    {
        [SerializeField, Tooltip("Both values are inclusive")]
        private Vector2Int minMaxSnackPartySnippets = new Vector2Int(1, 4);
        [SerializeField]
        private Vector2Int minMaxSnippetRewardTime = new Vector2Int(3600, 4 * 3600);
        [SerializeField]
        private Gradient couponCodeColor;
        [SerializeField]
        private int nufSnippetAmount;
        [SerializeField]
        private Sprite[] couponImages;

        public Vector2Int MinMaxSnackPartySnippets { get => minMaxSnackPartySnippets;}
        public int GetMinSnippetRewardTime { get => minMaxSnippetRewardTime.x; }
        public int GetMaxSnippetRewardTime { get => minMaxSnippetRewardTime.y; }
        /// <summary>
        /// Each read yields a new random index from 0 to couponImages.Length - 1.
        /// </summary>
        public int GetRandomCouponImageIndex { get => Random.Range(0, couponImages.Length); }
        public Sprite[] CouponImages { get => couponImages; }
        public int GetNufSnippetAmount { get => nufSnippetAmount; }

        public Sprite GetCouponImage(int index)
        {
            // An out-of-range index logs an error and returns image 0, which still throws if the
            // array is empty.
            if(index > couponImages.Length - 1 || index < 0)
            {
                Debug.LogError($"Coupon Image Index is out of range ({index}), returning first in array.");
                return couponImages[0];
            }
            return couponImages[index];
        }
        public string GetColoredCouponCode(string code)
        {
            StringBuilder stringBuilder = new StringBuilder();
            string previousHex = "";
            if(string.IsNullOrEmpty(code))
            {
                return "";
            }
            for (int i = 0; i < code.Length; i++)
            {
                // Each character's color is sampled at i / 16, and a new color tag opens only when
                // the color changes, closing the previous one first. For "AB" in a single color,
                // the result is one opening color tag, then AB, then one closing tag.
                string hex = ColorUtility.ToHtmlStringRGBA(couponCodeColor.Evaluate((float)i / 16));
                if (previousHex != hex)
                {
                    previousHex = hex;
                    if (i != 0) stringBuilder.Append("</color>");
                    stringBuilder.Append("<color=#" + previousHex + ">");
                }
                stringBuilder.Append(code[i]);
            }
            stringBuilder.Append("</color>");
            return stringBuilder.ToString();
        }
    }
}
