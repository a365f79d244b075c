/*
 * A ScriptableObject, registered as a service, holding the hangout configuration: one entry per
 * location with that location's memorabilia, plus audio names and the world-space UI prefab.
 * Lookups by location scan the serialized array in order and return the first match. Lookup by
 * identifier goes through a static dictionary that is built on first use from every location's
 * memorabilia.
 */
using System.Collections.Generic;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class HangoutConfiguration : ScriptableObject, IService
    {
        [SerializeField] private HangoutCustomizableUI worldSpaceMemorabiliaUiPrefab;
        [SerializeField, ConstantTag((typeof(string)), new[] { typeof(AudioActions) })] private string revealMemorabiliaAudio;
        [SerializeField, ConstantTag((typeof(string)), new[] { typeof(AudioActions) })] private string newMemorabiliaAudio;
        [SerializeField, ConstantTag((typeof(string)), new[] { typeof(AudioActions) })] private string swapMemorabiliaAudio;
        [SerializeField, ConstantTag((typeof(string)), new[] { typeof(AudioActions) })] private string zoomInAudio;
        [SerializeField, ConstantTag((typeof(string)), new[] { typeof(AudioActions) })] private string zoomOutAudio;
        [SerializeField] private HangoutConfigurable[] hangoutConfigurables;

        /// <summary>
        /// Static, so one map is shared by every instance of this configuration and is built only
        /// once. It is filled from whichever instance first calls GetMemorabilia.
        /// </summary>
        private static Dictionary<string, HangoutMemorabilia> memorabilias;

        public HangoutCustomizableUI WorldSpaceMemorabiliaUiPrefab => worldSpaceMemorabiliaUiPrefab;

        public string RevealMemorabiliaAudio => revealMemorabiliaAudio;

        /// <summary>
        /// The purchase sound is read from the "new" field and the equip sound from the "swap"
        /// field.
        /// </summary>
        public string PurchaseMemorabiliaAudio => newMemorabiliaAudio;

        public string EquipMemorabiliaAudio => swapMemorabiliaAudio;

        public string ZoomInAudio => zoomInAudio;

        public string ZoomOutAudio => zoomOutAudio;

        /// <summary>
        /// Gets all memorabilias related to a location.
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public string[] GetMemorabilias(string location)
        {
            // If several entries have the same location, only the first is used. When no entry
            // matches, the method logs an error and returns null, so callers must handle null.
            for (int i = 0; i < hangoutConfigurables.Length; i++)
            {
                if (hangoutConfigurables[i].Location == location)
                {
                    List<string> memorabilias = new List<string>();

                    for (int j = 0; j < hangoutConfigurables[i].Memorabilia.Length; j++)
                    {
                        memorabilias.Add(hangoutConfigurables[i].Memorabilia[j].Identifier);
                    }

                    return memorabilias.ToArray();
                }
            }

            Debug.LogError("[HANGOUT] No configuration found for location: " + location + ".");
            return null;
        }

        /// <summary>
        /// Get all locations with customizables.
        /// </summary>
        /// <returns></returns>
        public string[] GetLocations()
        {
            // Locations come back in serialized order, including any duplicates.
            List<string> locations = new List<string>();
            for (int i = 0; i < hangoutConfigurables.Length; i++)
            {
                locations.Add(hangoutConfigurables[i].Location);
            }
            return locations.ToArray();
        }

        /// <summary>
        /// Gets a memorabilia from all memorabilias by identifier.
        /// </summary>
        /// <param name="memorabiliaIdentifier"></param>
        /// <returns></returns>
        public HangoutMemorabilia GetMemorabilia(string memorabiliaIdentifier)
        {
            // The first call builds the map. Later calls reuse it even if the configurables change
            // afterwards.
            if (memorabilias == null)
            {
                MapAllMemorabilia();
            }

            HangoutMemorabilia memorabilia;
            if (memorabilias.TryGetValue(memorabiliaIdentifier, out memorabilia))
                return memorabilia;

            // An unknown identifier logs an error and returns null.
            Debug.LogError("[HANGOUT] No memorabilia found for identifier: " + memorabiliaIdentifier + ".");
            return null;
        }

        /// <summary>
        /// Map all memorabilais into a single dictionary for quick lookup.
        /// </summary>
        private void MapAllMemorabilia()
        {
            // Identifiers must be unique across all locations. A repeated identifier makes
            // Dictionary.Add throw, leaving the map only partly filled.
            memorabilias = new Dictionary<string, HangoutMemorabilia>();
            foreach (HangoutConfigurable hangoutConfigurable in hangoutConfigurables)
            {
                foreach (HangoutMemorabilia memorabilia in hangoutConfigurable.Memorabilia)
                {
                    memorabilias.Add(memorabilia.Identifier, memorabilia);
                }
            }
        }

        [System.Serializable]
        public class HangoutConfigurable
        {
            [SerializeField, ConstantTag(typeof(string), new[] { typeof(HangoutCustomizableLocations) })] private string location;
            [SerializeField] private HangoutMemorabilia[] memorabilia;

            public string Location => location;

            public HangoutMemorabilia[] Memorabilia => memorabilia;
        }
    }
}
