/*
 * Inspector entry for one commodity's sprite, display scale and named alternative sprites. The
 * alternatives are turned into a dictionary the first time one is requested, and that dictionary
 * is reused afterwards, so later edits to the array are not seen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    [Serializable]
    public class CommoditySpriteSettings
    {
        [CommodityDropdown]
        [SerializeField]
        private string commodityName;

        [SerializeField]
        private Sprite sprite;

        [SerializeField]
        private float scale = 1;

        [SerializeField]
        private CommoditySpriteAlternativeSettings[] alternatives;

        /// <summary>
        /// Null until the first GetAlternative call; not serialized.
        /// </summary>
        private Dictionary<string, Sprite> alternativeLookup;

        public string CommodityName
        {
            get { return commodityName; }
        }

        public Sprite Sprite
        {
            get { return sprite; }
        }

        public float Scale
        {
            get { return scale; }
        }

        public Sprite GetAlternative(string alternativeSpriteName)
        {
            Sprite alternative = null;
            if (alternativeLookup == null) { PopulateSpriteLookup(); }
            // Unknown names fall back to the main sprite rather than null.
            if (!alternativeLookup.TryGetValue(alternativeSpriteName, out alternative)) { alternative = this.Sprite; }
            return alternative;
        }

        private void PopulateSpriteLookup()
        {
            alternativeLookup = new Dictionary<string, Sprite>();
            for (int i = 0; i < alternatives.Length; i++)
            {
                // Indexer assignment: when two alternatives share a name, the later one wins.
                alternativeLookup[alternatives[i].Name] = alternatives[i].Sprite;
            }
        }
    }
}
