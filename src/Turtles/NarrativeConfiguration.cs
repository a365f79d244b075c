/*
 * Holds designer-set lookup data for narratives as a ScriptableObject that is also registered as a
 * service. Per-character colors, profile sprites and localization name terms sit in one list, and
 * item icon sprites sit in another. Each getter scans its list in order and returns the value of
 * the first entry whose enum key matches. On a miss it logs a warning and returns a fallback:
 * white for colors, null for sprites and name terms. Duplicate keys are not rejected, so a later
 * entry with the same key is never reached.
 */
using System.Collections.Generic;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class NarrativeConfiguration : ScriptableObject, IService
    {
        /// <summary>
        /// Keys into characterData; a value with no entry there falls through to each getter's
        /// warning and fallback.
        /// </summary>
        public enum UnlocalizedCharacterName
        {
            Don,
            Leo,
            Mike,
            Raph,
            Splinter,
            April,
            Lieutentant,
            Brute,
            General,
            Baron,
            Oozequitoes
        }

        /// <summary>
        /// None is an ordinary key here and resolves only if itemData holds an entry keyed None.
        /// </summary>
        public enum IconName
        {
            None,
            FroyoStrawberry,
            FroyoMango,
            PizzaPepperoni,
            PizzaPineapple,
            PizzaVeggie,
            Taco,
            AppleJuice,
            OrangeJuice,
            Milk,
        }

        /// <summary>
        /// Serializable so Unity can store and edit list entries; fields stay private and are
        /// exposed read-only.
        /// </summary>
        [System.Serializable]
        private class CharacterData
        {
            [SerializeField]
            private UnlocalizedCharacterName name;

            [SerializeField]
            [ConstantTag(typeof(string), typeof(NarrativeNames))]
            private string localizedName;

            [SerializeField]
            private Sprite icon;

            [SerializeField]
            private Color color;
            [SerializeField]
            private Color iconColor;
            public UnlocalizedCharacterName Character => name;
            public Sprite ProfileSprite => icon;
            public Color Color => color;
            public string LocalizedNameTerm => localizedName;
            public Color IconColor => iconColor;
        }

        [System.Serializable]
        private class ItemData
        {
            [SerializeField]
            private IconName name;

            [SerializeField]
            private Sprite icon;

            public IconName IconName => name;

            public Sprite IconSprite => icon;
        }

        /// <summary>
        /// Prefab that NarrativeService instantiates for every playback; it must carry a
        /// NarrativeController on its root, since that component is fetched with GetComponent.
        /// </summary>
        [SerializeField]
        private GameObject narrativeEmptyScreen;

        public GameObject NarrativeEmptyScreen => narrativeEmptyScreen;

        [SerializeField]
        private List<CharacterData> characterData;

        [SerializeField]
        private List<ItemData> itemData;

        /// <summary>
        /// Linear search where the first match wins; for example, two entries keyed Leo with red
        /// then blue give red. With no match it warns and returns white, so callers never receive
        /// an unset color.
        /// </summary>
        public Color GetColor(UnlocalizedCharacterName character)
        {
            foreach (var characterItem in characterData)
            {
                if (characterItem.Character == character)
                {
                    return characterItem.Color;
                }
            }

            Debug.LogWarning($"NarrativeConfiguration >>> No color found for {character}");
            return Color.white;
        }

        public Sprite GetProfileSprite(UnlocalizedCharacterName character)
        {
            foreach (var characterItem in characterData)
            {
                if (characterItem.Character == character)
                {
                    return characterItem.ProfileSprite;
                }
            }

            Debug.LogWarning($"NarrativeConfiguration >>> No Sprite found for {character}");
            return null;
        }

        public Color GetIconColor(UnlocalizedCharacterName character)
        {
            return Color.white;
        }

        /// <summary>
        /// Returns null after a warning when no item entry has this key, so callers must handle a
        /// null sprite.
        /// </summary>
        public Sprite GetIconSprite(IconName iconName)
        {
            foreach (var item in itemData)
            {
                if (item.IconName == iconName)
                {
                    return item.IconSprite;
                }
            }

            Debug.LogWarning($"NarrativeConfiguration >>> No Icon Sprite found for {iconName}");
            return null;
        }

        /// <summary>
        /// Returns null after a warning on a miss, and a stored empty term is returned as is.
        /// </summary>
        public string GetLocalizedNameTerm(UnlocalizedCharacterName character)
        {
            foreach (CharacterData data in characterData)
            {
                if (data.Character == character)
                {
                    return data.LocalizedNameTerm;
                }
            }
            
            Debug.LogWarning($"NarrativeConfiguration >>> No Localized name found for {character}");
            return null;
        }
    }
}
