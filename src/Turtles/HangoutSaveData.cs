/*
 * Holds the saved state of every hangout customizable: whether it is unlocked, its default and
 * equipped memorabilia, and the memorabilia it has bought. The constructor loads all entries at
 * once from a DataContainer, using keys built by appending a fixed suffix to each identifier.
 * Changes go through the per-customizable methods and stay in memory until Save writes every entry
 * back.
 */
using System.Collections.Generic;
using Telrotra.Utils.Data;
using UnityEngine;

namespace Turtles
{
    public class HangoutSaveData
    {
        public Dictionary<string, CustomizableSaveData> Customizables { get; private set; }

        public string[] CustomizableIdentifiers { get; private set; }

        public DataContainer DataContainer { get; private set; }

        /// <summary>
        /// Only identifiers passed in here are loaded and later saved.
        /// </summary>
        public HangoutSaveData(DataContainer dataContainer, string[] customizables)
        {
            DataContainer = dataContainer;
            CustomizableIdentifiers = customizables;
            Load();
        }

        private void Load()
        {
            Customizables = new Dictionary<string, CustomizableSaveData>();
            for (int i = 0; i < CustomizableIdentifiers.Length; i++)
            {
                bool unlocked = DataContainer.GetBool(UnlockedCustomizableKey(CustomizableIdentifiers[i]));
                string defaultMemorabilia = DataContainer.GetString(DefaultMemorabiliaKey(CustomizableIdentifiers[i]));
                string equipedMemorabilia = DataContainer.GetString(EquipedMemorabiliaKey(CustomizableIdentifiers[i]));
                // A customizable with no saved purchases starts with an empty list rather than
                // null.
                string[] purchasedMemorabilias = DataContainer.GetStringArray(PurchasedMemorabiliasKey(CustomizableIdentifiers[i]), new string[0]);
                Customizables.Add(CustomizableIdentifiers[i], new CustomizableSaveData(unlocked, defaultMemorabilia, equipedMemorabilia, purchasedMemorabilias));
            }
        }

        public void Save()
        {
            // An identifier missing from the dictionary is logged and skipped, so the other
            // entries are still written.
            for (int i = 0; i < CustomizableIdentifiers.Length; i++)
            {
                string identifier = CustomizableIdentifiers[i];
                if(!Customizables.ContainsKey(CustomizableIdentifiers[i]))
                {
                    Debug.LogError("<color=red>Savedata does not contain key for: " + identifier + "</color>");
                    continue;
                }

                DataContainer.Set(UnlockedCustomizableKey(identifier), Customizables[identifier].Unlocked);
                DataContainer.Set(DefaultMemorabiliaKey(identifier), Customizables[identifier].DefaultMemorabilia);
                DataContainer.Set(EquipedMemorabiliaKey(identifier), Customizables[identifier].EquipedMemorabilia);
                DataContainer.Set(PurchasedMemorabiliasKey(identifier), Customizables[identifier].PurchasedMemorabilia.ToArray());
            }
        }

        /// <summary>
        /// The accessors below index the dictionary directly, so an identifier not loaded in the
        /// constructor throws KeyNotFoundException.
        /// </summary>
        public void Equip(string customizable, string memorabilia)
        {
            Customizables[customizable].Equip(memorabilia);
        }

        public void Purchase(string customizable, string memorabiliaGuid)
        {
            Customizables[customizable].Purchase(memorabiliaGuid);
        }

        public void Unlock(string customizable)
        {
            Customizables[customizable].Unlock();
        }

        public void SetDefault(string customizable, string memorabilia)
        {
            Customizables[customizable].SetDefault(memorabilia);
        }

        public bool IsPurchased(string customizable, string memorabilia)
        {
            return Customizables[customizable].PurchasedMemorabilia.Contains(memorabilia);
        }

        public string Equiped(string customizable)
        {
            return Customizables[customizable].EquipedMemorabilia;
        }

        public bool Unlocked(string customizable)
        {
            return Customizables[customizable].Unlocked;
        }

        public string DefaultMemorabilia(string customizable)
        {
            return Customizables[customizable].DefaultMemorabilia;
        }

        public class CustomizableSaveData
        {
            public bool Unlocked { get; private set; }

            public string DefaultMemorabilia { get; private set; }

            public string EquipedMemorabilia { get; private set; }

            public List<string> PurchasedMemorabilia { get; private set; }

            public CustomizableSaveData(bool unlocked, string defaultMemorabilia, string equipedMemorabilia, string[] purchasedMemorabilias)
            {
                Unlocked = unlocked;
                DefaultMemorabilia = defaultMemorabilia;
                EquipedMemorabilia = equipedMemorabilia;
                PurchasedMemorabilia = new List<string>(purchasedMemorabilias);
            }

            public void Unlock()
            {
                Unlocked = true;
            }

            public void SetDefault(string memorabilia)
            {
                DefaultMemorabilia = memorabilia;
            }

            /// <summary>
            /// Equipping an item that has not been purchased is silently ignored, so an item must
            /// be purchased before it can be equipped.
            /// </summary>
            public void Equip(string memorabilia)
            {
                if (!PurchasedMemorabilia.Contains(memorabilia)) return;

                EquipedMemorabilia = memorabilia;
            }

            public void Purchase(string memorabiliaGuid)
            {
                // Purchasing is idempotent: buying the same identifier twice keeps a single entry.
                if (!PurchasedMemorabilia.Contains(memorabiliaGuid))
                {
                    PurchasedMemorabilia.Add(memorabiliaGuid);
                }
            }
        }

        /// <summary>
        /// Keys are the identifier plus a suffix, for example "LOCATION_01" gives
        /// "LOCATION_01_UNLOCKED". Load and Save must both use these helpers so that reads and
        /// writes hit the same keys.
        /// </summary>
        public static string UnlockedCustomizableKey(string customizable) => customizable + "_UNLOCKED";

        public static string DefaultMemorabiliaKey(string customizable) => customizable + "_DEFAULT";

        public static string EquipedMemorabiliaKey(string customizable) => customizable + "_EQUIPED";

        public static string PurchasedMemorabiliasKey(string customizable) => customizable + "_PURCHASED";
    }
}
