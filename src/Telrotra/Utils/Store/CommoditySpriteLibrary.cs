/*
 * Asset that maps commodity identifiers to sprites and display scales. Both lookups scan the
 * settings array for the first entry whose CommodityName equals the identifier. A sprite request
 * with a non-empty alternative name is handed to that entry, and a missing entry gives a null
 * sprite or a scale of 1.
 */
using System;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    public class CommoditySpriteLibrary : ScriptableObject, IService
    {
        [SerializeField]
        private CommoditySpriteSettings[] commoditySpriteSettings;
        
        /// <summary>
        /// Set by DoCheck on the first sprite request; it is a private field without
        /// SerializeField, so Unity does not save it with the asset.
        /// </summary>
        private bool checkedThisSession;

        public Sprite GetSprite(CommodityType commodityType, string alternative = "")
        {
            return GetSprite(commodityType.Identifier, alternative);
        }

        public Sprite GetSprite(string commodityTypeName, string alternative = "")
        {
            if (!checkedThisSession)
            {
                DoCheck();
            }

            CommoditySpriteSettings settings = GetSpriteSettings(commodityTypeName);
            if (settings == null) { return null; }

            // An unknown alternative name still returns the main sprite, because GetAlternative
            // falls back to it.
            if (!String.IsNullOrEmpty(alternative)) { return settings.GetAlternative(alternative); }
            return settings.Sprite;
        }

        public float GetSpriteScale(CommodityType type)
        {
            return GetSpriteScale(type.Identifier);
        }

        public float GetSpriteScale(string commodityTypeName)
        {
            CommoditySpriteSettings settings = GetSpriteSettings(commodityTypeName);
            return settings != null ? settings.Scale : 1;
        }

        private CommoditySpriteSettings GetSpriteSettings(string commodityTypeName)
        {
            for (int i = 0; i < commoditySpriteSettings.Length; i++)
            {
                if (commoditySpriteSettings[i].CommodityName == commodityTypeName)
                {
                    return commoditySpriteSettings[i];
                }
            }

            return null;
        }

        private void DoCheck()
        {
            checkedThisSession = true;
        }
    }
}
