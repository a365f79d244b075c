/*
 * Keeps the player's hangout customization state in a HangoutSaveData inside the HANGOUT_DATA
 * packet: which memorabilia each location has purchased, equipped and set as default, and which
 * locations are unlocked. The constructor loads that data at once and hooks the LateUpdate
 * callback. Equip, purchase and default changes only raise a flag and are written once at the end
 * of the frame. Unlocking, stopping customization, bulk changes and Dispose write immediately.
 * Scene HangoutCustomizable objects register by location through AddCustomizable. The AndAnimate
 * and AndSet methods save a change and then apply it to the registered object, and each object's
 * swap events are re-raised as SwappedMemorabilia.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Data;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using Telrotra.Utils.UI;
using UnityEngine;

namespace Turtles
{
    public class CustomizableHangoutService : IService, IDisposable
    {
        public const string DATA_PACKET = "HANGOUT_DATA";
        public const string HANGOUT_SAVE_DATA = "HANGOUT_SAVE_DATA";
        public bool IsCustomizing { get; private set; }
        public HangoutConfiguration Configuration { get; private set; }

        public HangoutCustomizable SelectedCustomizable { get; private set; }

        /// <summary>
        /// Counts registered locations; RemoveCustomizable does not shrink this number.
        /// </summary>
        public int LoadeCustomizablesCount { get { return customizables.Count; } }

        private LocalDataManager localDataManager;
        private UnityCallbackService unityCallbackComponent;
        private DataPacket dataPacket;
        private HangoutSaveData saveData;
        private GlobalEvents globalEvents;
        private Dictionary<string, HangoutCustomizable> customizables;
        /// <summary>
        /// Set by equip, purchase and default changes and cleared after the LateUpdate save, so
        /// several changes in one frame cost a single write.
        /// </summary>
        private bool requireEndOfFrameSave;

        public event Action<HangoutCustomizable> StartedCustomizing;
        public event Action StoppedCustomizing;
        public event Action<HangoutCustomizable, HangoutMemorabilia> SwappedMemorabilia;

        public CustomizableHangoutService(GlobalEvents globalEvents, HangoutConfiguration hangoutConfiguration, LocalDataManager localDataManager, UnityCallbackService unityCallbackComponent)
        {
            this.globalEvents = globalEvents;
            this.Configuration = hangoutConfiguration;
            this.localDataManager = localDataManager;
            this.unityCallbackComponent = unityCallbackComponent;

            customizables = new Dictionary<string, HangoutCustomizable>();
            // Load runs before the LateUpdate hook is added, so saveData exists by the time any
            // deferred save can fire.
            Load();

            unityCallbackComponent.LateUpdateEvent += OnLateUpdateEvent;
        }

        private void OnLateUpdateEvent()
        {
            if (requireEndOfFrameSave)
            {
                Save();
                requireEndOfFrameSave = false;
            }
        }

        public void Dispose()
        {
            unityCallbackComponent.LateUpdateEvent -= OnLateUpdateEvent;
            // Writes unconditionally, so a pending end-of-frame save is not lost when the service
            // is disposed.
            Save();
        }

        public void StartCustomizingHangout(HangoutCustomizable customizable)
        {
            SelectedCustomizable = customizable;
            IsCustomizing = true;
            StartedCustomizing?.Invoke(customizable);
        }

        public void StopCustomizingHangout()
        {
            SelectedCustomizable = null;
            // Ending customization writes to storage at once instead of waiting for the end of the
            // frame.
            Save();
            IsCustomizing = false;
            StoppedCustomizing?.Invoke();
        }

        public void AddCustomizable(HangoutCustomizable customizable)
        {
            // Entries are keyed by Location. A new location is added. An entry that compares equal
            // to null, such as a destroyed Unity object, is replaced. A different live object at
            // the same location is rejected with an error and never subscribed. The same object
            // only has its subscription refreshed.
            if (!customizables.ContainsKey(customizable.Location))
            {
                customizables.Add(customizable.Location, customizable);
            }
            else if (customizables[customizable.Location] == null)
            {
                customizables[customizable.Location] = customizable;
            }
            else if (customizables[customizable.Location] != customizable)
            {
                Debug.LogError("You have duplicate HangoutCustomizable Locations in your scene. \nPress this log to highlight the duplicate.", customizable);
                return;
            }
            else
            {
                // Removing before adding keeps a single subscription however many times the same
                // object registers.
                customizable.SwappedMemorabilia -= OnSwappedMemorabiliaEvent;
                customizable.SwappedMemorabilia += OnSwappedMemorabiliaEvent;
                return;
            }

            customizable.SwappedMemorabilia -= OnSwappedMemorabiliaEvent;
            customizable.SwappedMemorabilia += OnSwappedMemorabiliaEvent;
        }

        public void RemoveCustomizable(HangoutCustomizable customizable)
        {
            if (customizable != null)
            {
                // Only the event subscription is dropped. The dictionary entry stays until a later
                // AddCustomizable for that location finds it null and replaces it.
                customizable.SwappedMemorabilia -= OnSwappedMemorabiliaEvent;
            }
        }

        public List<HangoutCustomizable> GetAllCustomizables()
        {
            return new List<HangoutCustomizable>(customizables.Values);
        }

        public HangoutMemorabilia RequestEquipedMemorabilia(HangoutCustomizable customizable)
        {
            // Registers the object first, so asking for its memorabilia also hooks its swap
            // events.
            AddCustomizable(customizable);
            return RequestEquipedMemorabilia(customizable.Location, customizable.Unlocked);
        }

        public HangoutMemorabilia RequestEquipedMemorabilia(string customizableLocation, bool unlocked)
        {
            string equipedMemorabiliaIdentifier = EquipedMemorabilia(customizableLocation);
            // A locked location yields null, whatever its save data says is equipped.
            return unlocked ? Configuration.GetMemorabilia(equipedMemorabiliaIdentifier) : null;
        }

        public HangoutMemorabilia[] RequestMemorabilias(string customizable, bool sort = false)
        {
            string[] memorabilias = Configuration.GetMemorabilias(customizable);
            List<HangoutMemorabilia> toReturnMemorabilias = new List<HangoutMemorabilia>();

            //add all the memorabilias of this customizable into our memorabilia list
            for (int i = 0; i < memorabilias.Length; ++i)
            {
                toReturnMemorabilias.Add(Configuration.GetMemorabilia(memorabilias[i]));
            }

            if (sort)
            {
                // Orders by ascending Price; the default is moved to the front afterwards.
                toReturnMemorabilias.Sort(delegate (HangoutMemorabilia a, HangoutMemorabilia b)
                {
                    return a.Price.CompareTo(b.Price);
                });

                //if sort is true, we want to move default memorabilia up front
                HangoutMemorabilia defaultMemorabilia = Configuration.GetMemorabilia(GetDefaultMemorabilia(customizable));

                // Example: the sorted list is [A 5, D 10, B 20] and the default is D. IndexOf
                // gives 1, so the saved index is 2. Inserting D at 0 gives [D, A, D, B], and
                // removing index 2 leaves [D, A, B].
                if (defaultMemorabilia != null)
                {
                    //save index
                    int defaultMemorabiliaIndex = toReturnMemorabilias.IndexOf(defaultMemorabilia) + 1;
                    //insert at the beginning
                    toReturnMemorabilias.Insert(0, defaultMemorabilia);
                    //remove the item at its original location
                    toReturnMemorabilias.RemoveAt(defaultMemorabiliaIndex);
                }
            }

            return toReturnMemorabilias.ToArray();
        }

        public string EquipedMemorabilia(string customizable)
        {
            return saveData.Equiped(customizable);
        }

        public string GetDefaultMemorabilia(string customizable)
        {
            return saveData.DefaultMemorabilia(customizable);
        }

        public bool IsPurchased(string customizable, string memorabilia)
        {
            return saveData.IsPurchased(customizable, memorabilia);
        }

        public bool IsUnlocked(string customizable)
        {
            return saveData.Unlocked(customizable);
        }

        public bool AreAllCustomizablesUnlocked()
        {
            // With no configured locations the loop never runs and the result is true.
            string[] locations = Configuration.GetLocations();
            foreach (string location in locations)
            {
                if (!IsUnlocked(location))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Records the purchase and the equip in save data, to be written at the end of the frame,
        /// then plays the purchase animation on the registered object. The location must already be
        /// registered, or the dictionary lookup throws KeyNotFoundException.
        /// </summary>
        public void PurchaseMemorabiliaAndAnimate(string customizable, string memorabilia)
        {
            //Save
            SavePurchasedMemorabilia(customizable, memorabilia);
            SaveEquippedMemorabilia(customizable, memorabilia);

            //Animate
            customizables[customizable].PurchaseMemorabilia(Configuration.GetMemorabilia(memorabilia));
        }

        /// <summary>
        /// Equips without recording a purchase and plays the change animation; the location must
        /// already be registered.
        /// </summary>
        public void ChangeMemorabiliaAndAnimate(string customizable, string memorabilia)
        {
            SaveEquippedMemorabilia(customizable, memorabilia);
            customizables[customizable].ChangeMemorabilia(Configuration.GetMemorabilia(memorabilia));
        }

        /// <summary>
        /// Works like PurchaseMemorabiliaAndAnimate but applies the item through SetMemorabilia
        /// instead of the purchase animation.
        /// </summary>
        public void PurchaseMemorabiliaAndSet(string customizable, string memorabilia)
        {
            //Save
            SavePurchasedMemorabilia(customizable, memorabilia);
            SaveEquippedMemorabilia(customizable, memorabilia);

            //Set
            customizables[customizable].SetMemorabilia(Configuration.GetMemorabilia(memorabilia));
        }

        public void ChangeMemorabiliaAndSet(string customizable, string memorabilia)
        {
            SaveEquippedMemorabilia(customizable, memorabilia);
            customizables[customizable].SetMemorabilia(Configuration.GetMemorabilia(memorabilia));
        }

        public void UnlockCustomizableAndApply(string customizable)
        {
            // Unlocking saves immediately; the default equip that follows only flags an
            // end-of-frame save.
            UnlockCustomizable(customizable);
            customizables[customizable].Unlock(); //set the looks
            ChangeMemorabiliaAndSet(customizable, GetDefaultMemorabilia(customizable)); //save the default
        }

        public void UnlockCustomizable(string customizable)
        {
            //Track unlock times
            Dictionary<string, string> unlockParameters = new Dictionary<string, string>();
            unlockParameters.Add("ItemName", customizable);
            // Reports the unlock to analytics, with the location name as ItemName, before the
            // state changes.
            Analytics.TrackAction("ItemUnlocked", unlockParameters);

            saveData.Unlock(customizable);
            globalEvents.Invoke<UnlockedCustomisableEvent>(new UnlockedCustomisableEvent());
            // Saves at once instead of deferring, and only after listeners of
            // UnlockedCustomisableEvent have been notified.
            Save();

        }

        public void SetDefaultMemorabilia(string customizable, string memorabilia)
        {
            saveData.SetDefault(customizable, memorabilia);
            SaveAtEndOfFrame();
        }

        public void PurchaseAllMemorabilia()
        {
            // Marks every memorabilia of every configured location as purchased, then writes once.
            string[] locations = Configuration.GetLocations();
            for (int i = 0; i < locations.Length; i++)
            {
                string[] memorabilias = Configuration.GetMemorabilias(locations[i]);
                for (int j = 0; j < memorabilias.Length; ++j)
                {
                    saveData.Purchase(locations[i], memorabilias[j]);
                }
            }

            Save();
        }

        public void ClearAllMemorabilia()
        {
            dataPacket.Clear();
            Save();
        }

        public void OnSelectedCustomizable(HangoutCustomizable customizable)
        {
            AddCustomizable(customizable);
            // Registers before starting, so the selected object is in the dictionary when later
            // AndAnimate or AndSet calls look it up.
            StartCustomizingHangout(customizable);
        }

        private void SavePurchasedMemorabilia(string customizable, string memorabiliaIdentifier)
        {
            saveData.Purchase(customizable, memorabiliaIdentifier);
            SaveAtEndOfFrame();
        }

        private void SaveAtEndOfFrame()
        {
            requireEndOfFrameSave = true;
        }

        private void Load()
        {
            dataPacket = localDataManager.GetDataPacket(DATA_PACKET, true);
            var dataContainer = dataPacket.GetDataContainer(HANGOUT_SAVE_DATA, null, true);
            // The save data is built over the container together with every configured location.
            saveData = new HangoutSaveData(dataContainer, Configuration.GetLocations());
        }

        private void Save()
        {
            this.saveData.Save();
            localDataManager.Save(dataPacket);
        }

        private void SaveEquippedMemorabilia(string customizable, string memorabilia)
        {
            this.saveData.Equip(customizable, memorabilia);
            SaveAtEndOfFrame();
        }

        private void OnSwappedMemorabiliaEvent(HangoutCustomizable customizable, HangoutMemorabilia memorabilia)
        {
            // Re-raises a registered object's swap to the service's listeners; nothing is raised
            // if no listener is attached.
            SwappedMemorabilia?.Invoke(customizable, memorabilia);
        }
    }
}
