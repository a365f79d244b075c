/*
 * Maps music identifiers to MusicAsset entries set up in the inspector and serves them through the
 * service locator.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Audio
{
    [Serializable]
    public class MusicAssetLibrary : ScriptableObject, IService
    {
        [Serializable]
        public class MusicAssetMapping
        {
            [SerializeField, ConstantTag(typeof(string), typeof(MusicIdentifiers))]
            private string identifier;
            public string Identifier => identifier;

            [SerializeField]
            private MusicAsset musicAsset;
            public MusicAsset MusicAsset => musicAsset;
        }

        [SerializeField]
        private List<MusicAssetMapping> musicAssetMappings;

        /// <summary>
        /// Searches the list in order, so with duplicate identifiers the first mapping wins. An
        /// unknown identifier throws instead of returning null, though a matched mapping with no
        /// asset assigned returns null.
        /// </summary>
        public MusicAsset Resolve(string indentifier)
        {
            foreach (MusicAssetMapping mapping in musicAssetMappings)
            {
                if (mapping.Identifier == indentifier)
                {
                    return mapping.MusicAsset;
                }
            }
            
            throw new Exception($"No MusicAsset found in MusicAssetMapping with the name ID {indentifier}");
        }
    }
}
