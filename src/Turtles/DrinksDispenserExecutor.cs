/*
 * Runs a fridge station that holds rows of drinks. When dependencies are injected, it builds item
 * slots beside each enabled drink's tappable. Refill events from the info object then fill empty
 * slots one by one through coroutines on the shared coroutine service. A tap on the fridge toggles
 * its Open animator bool, and each toggle or refill restarts one timer that closes the fridge
 * again; tapped consumable events from elsewhere close it at once. Three flags move a tutorial
 * through fridge, drink and grab indicators in that order, and Reset destroys slot items, stops
 * this executor's coroutines and clears the tutorial flags so the station can be reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Bones;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Events;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.Assertions;

namespace Turtles
{
    public class DrinksDispenserExecutor : DispenserExecutor, IDisposable, IUpdatable
    {
        /// <summary>
        /// Stores the collaborators, hooks the two local events with += and the global one with
        /// Subscribe, and only then builds slots, because CreateAllItemSlots reads info and
        /// snackPartyService. Dispose removes only the global subscription again.
        /// </summary>
        public void InjectDependencies(SnackPartyService snackPartyService, DrinksDispenserInfo info, TappableInfo tappableInfo, ConsumableFactoryService consumableFactoryService, DispenserAnimatorInfo animator, CoroutineService coroutineService, ConsumableOriginInfo consumableOriginInfo, GlobalEvents globalEvents, StationConfigurationExecutor stationConfiguration, BoneTypeLookup boneTypeLookup, DispenserNUFExecutor dispenserNUFExecutor)
        {
            this.snackPartyService = snackPartyService;
            this.info = info;
            this.tappableInfo = tappableInfo;
            this.animator = animator;
            this.coroutineService = coroutineService;
            this.globalEvents = globalEvents;
            this.consumableFactoryService = consumableFactoryService;
            this.consumableOriginInfo = consumableOriginInfo;
            this.boneTypeLookup = boneTypeLookup;
            this.dispenserNUFExecutor = dispenserNUFExecutor;
            this.tappableInfo.TappedEvent += OnTappedEvent;
            this.info.RefillEvent += OnRefillEvent;
            this.globalEvents.Subscribe<OnTappedConsumableEvent>(OnGlobalTappedEvent);
            stationConfiguration.DisableStationByConfig();
            stationConfiguration.DisableSubstationsThroughAnimator(StationConfigurationExecutor.Stations.Fridge);
            this.CreateAllItemSlots();
        }

        /// <summary>
        /// Builds slots only for drinks the level enables, so GetConsumablesAmount is at least one
        /// whenever CreateItemLocations runs and its MaxDrinks index stays at zero or above.
        /// </summary>
        void CreateAllItemSlots()
        {
            for (int i = 0; i < info.Beverages.Length; i++)
            {
                Consumable consumable = info.Beverages[i].Consumable;
                if (snackPartyService.Level.IsConsumableEnabled(consumable))
                {
                    CreateItemLocations(consumable);
                }
            }
        }

        /// <summary>
        /// Runs each frame but acts once: while the level introduces a drink, it places the first
        /// tutorial indicator on that drink's base bone and sets showedFridgeIndicator, which
        /// Refill and OnTappedEvent use to move to the next stage.
        /// </summary>
        public void Update()
        {
            // Show the fridge indicator to the player if not shown already
            if (!showedFridgeIndicator && CheckIfNeedToIntroduceConsumable(out IConsumableData consumable))
            {
                Transform boneTransform = null;

                // Each drink maps to its own base bone; an identifier outside these three leaves
                // boneTransform null and it is passed to SpawnIndicator as it is.
                switch(consumable.Identifier)
                {
                    case Consumable.DRINK_APPLE:
                        boneTransform = boneTypeLookup.GetBone("Consumable_Base_01");
                        break;
                    case Consumable.DRINK_ORANGE:
                        boneTransform = boneTypeLookup.GetBone("Consumable_Base_03");
                        break;
                    case Consumable.DRINK_MILK:
                        boneTransform = boneTypeLookup.GetBone("Consumable_Base_02");
                        break;
                }

                dispenserNUFExecutor.SpawnIndicator(boneTransform, consumable.IconNoShadow);

                showedFridgeIndicator = true;
            }
        }

        /// <summary>
        /// Refill skips disabled drinks and drinks whose routine is still running, so calling this
        /// repeatedly starts at most one routine per drink.
        /// </summary>
        public void RefillAll()
        {
            for (int i = 0; i < info.Beverages.Length; i++)
            {
                Refill(info.Beverages[i].Consumable);
            }
        }

        void Refill(Consumable consumable)
        {
            // A drink is skipped while it is in currentlyRefilling, which RefillRoutine fills on
            // entry and empties after its last slot.
            if (!snackPartyService.Level.IsConsumableEnabled(consumable) || currentlyRefilling.Contains(consumable))
            {
                return;
            }


            // Show the player the drink to tap on if they haven't before
            if (showedFridgeIndicator && !showedDrinkIndicator && CheckIfNeedToIntroduceConsumable(out IConsumableData drink))
            {
                if (drink.Identifier == consumable)
                {
                    dispenserNUFExecutor.DestroyIndicators();

                    Transform boneTransform = null;

                    switch (drink.Identifier)
                    {
                        case Consumable.DRINK_APPLE:
                            boneTransform = boneTypeLookup.GetBone("Consumable_Type_01");
                            break;
                        case Consumable.DRINK_ORANGE:
                            boneTransform = boneTypeLookup.GetBone("Consumable_Type_02");
                            break;
                        case Consumable.DRINK_MILK:
                            boneTransform = boneTypeLookup.GetBone("Consumable_Type_03");
                            break;
                    }

                    dispenserNUFExecutor.SpawnIndicator(boneTransform, drink.IconNoShadow);

                    showedDrinkIndicator = true;
                }
            }

            // The routine runs in this executor's context, so Reset's StopContext also ends it.
            coroutineService.StartCoroutine(RefillRoutine(consumable), this, "drinkexecutor refill " + consumable.ToString());
        }
        
        /// <summary>
        /// The drink stays in currentlyRefilling until every slot has been visited, so with N slots
        /// the guard lasts about N times 0.13 seconds; stopping the context early leaves it in the
        /// list until Reset clears it.
        /// </summary>
        IEnumerator RefillRoutine(Consumable consumable)
        {
            currentlyRefilling.Add(consumable);

            DrinksDispenserInfo.BeverageBatchData batchData = info.GetBeverageBatchData(consumable);

            foreach (ConsumableItemSlot itemSlot in batchData.Slots)
            {

                // Filled slots are left alone, but the 0.13 second wait still runs for them, so a
                // refill takes time by slot count, not by how many slots were empty.
                if (itemSlot.GetItem() == null)
                {
                    itemSlot.SetItem(consumableFactoryService.SpawnConsumable(consumable, consumableOriginInfo.GetSpawnpoint(consumable)), true);
                }

                yield return new WaitForSeconds(REFILL_TIME_BETWEEN_BEVERAGE);
            }

            currentlyRefilling.Remove(consumable);
        }

        /// <summary>
        /// Returns a new, unparented transform for one slot. width steps sideways by Spacing, to
        /// the left for Left alignment and to the right otherwise, and depth steps back by
        /// SpacingDepth, both in the tappable's local frame; for example Spacing 0.2, width 2 and
        /// Left give x = -0.4. A random world X/Z jitter within plus or minus
        /// RandomPositionalOffset and a random yaw within plus or minus RandomRotationalOffset are
        /// then applied.
        /// </summary>
        public Transform SpawnItemLocation(int width, int depth, Transform tappable, DrinksDispenserInfo.BeverageBatchData batchData)
        {
            float spacing = batchData.Spacing;
            float spacingDepth = batchData.SpacingDepth;
            
            float x = batchData.BeverageAllignment == DrinksDispenserInfo.BeverageBatchData.Allignment.Left ? -spacing * width : spacing * width;

            Vector3 localPosition = new Vector3(x, 0, -spacingDepth * depth);
            // Rotating the local offset by the tappable's rotation keeps the rows lined up with
            // the fridge however it is turned in the world.
            Vector3 spawnpoint = tappable.position + (tappable.rotation * localPosition);

            Transform itemLocationTransform = new GameObject("ItemSlotLocation").transform;

            float randX = UnityEngine.Random.Range(-info.RandomPositionalOffset, info.RandomPositionalOffset);
            float randZ = UnityEngine.Random.Range(-info.RandomPositionalOffset, info.RandomPositionalOffset);

            itemLocationTransform.position = spawnpoint + new Vector3(randX, 0, randZ);
            // The yaw is set in world space, not relative to the tappable's rotation.
            itemLocationTransform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(-info.RandomRotationalOffset, info.RandomRotationalOffset), 0);

            return itemLocationTransform;
        }

        /// <summary>
        /// Lays out MaxDrinks slots for one drink in rows of Width. The MaxDrinks entry is chosen
        /// by how many drinks the level enables: with apple and milk enabled the count is 2 and
        /// MaxDrinks[1] is used. Row z sets the sideways offset and column x the depth offset, and
        /// each completed row gets a tray parented to the tappable.
        /// </summary>
        void CreateItemLocations(Consumable consumable)
        {
            TappableObject tappable = tappableInfo.GetTappable(consumable);
            DrinksDispenserInfo.BeverageBatchData beverageBatchData = info.GetBeverageBatchData(consumable);

            int maxDrinksIndex = GetConsumablesAmount();
            int maxDrinks = beverageBatchData.MaxDrinks[maxDrinksIndex - 1];

            // For example maxDrinks 5 and Width 3 give ceil(5/3) = 2 rows: three slots in row 0,
            // then two in row 1 before index 5 passes maxDrinks - 1.
            var amountOfRows = Mathf.CeilToInt((float)maxDrinks / beverageBatchData.Width);
            for (int z = 0; z < amountOfRows; z++)
            {
                for (int x = 0; x < beverageBatchData.Width; x++)
                {
                    // The return leaves the whole method, not just this row, so the tray step
                    // below is not reached for a row that stops short.
                    if(z * beverageBatchData.Width + x > (maxDrinks - 1))
                    {
                        return;
                    }

                    // Create itemspawnpoints
                    beverageBatchData.Slots.Add(new ConsumableItemSlot(SpawnItemLocation(z, x, tappable.transform, beverageBatchData), OnTappedConsumable));
                }

                // Instantiate a tray holder for this row
                float xTray = (beverageBatchData.BeverageAllignment == DrinksDispenserInfo.BeverageBatchData.Allignment.Left ? -1 : 1) * (beverageBatchData.Spacing * z);
                // The tray sits at its row's sideways offset along the tappable's right axis, is
                // spawned with identity rotation, and is then parented so it moves with the
                // tappable.
                GameObject tray = GameObject.Instantiate(info.GetBeverageBatchData(consumable).Tray, tappable.transform.position + (tappable.transform.right * xTray), Quaternion.identity);
                
                // Parent to the tappable
                tray.transform.parent = tappable.transform;
            }
        }

        /// <summary>
        /// Passed to every slot as its callback. Third tutorial stage: once both earlier indicators
        /// were shown and a drink is still being introduced, grabbing any drink removes the
        /// indicators.
        /// </summary>
        void OnTappedConsumable()
        {
            // NUF tutorial logic
            // Get the next consumable to introduce
            if(showedFridgeIndicator && showedDrinkIndicator && CheckIfNeedToIntroduceConsumable(out IConsumableData consumable))
            {
                // Remove pop up since we have grabbed what we both needed to know
                dispenserNUFExecutor.DestroyIndicators();

                // Analytics event
                if(analyticsFirstNufAddedToInv == false)
                {
                    // The flag is set on the first such grab whatever the drink, so the analytics
                    // action fires at most once per executor and only if apple is the introduced
                    // drink at that moment; Reset does not clear it.
                    analyticsFirstNufAddedToInv = true;
                    if(consumable.Identifier == Consumable.DRINK_APPLE)
                    {
                        Analytics.TrackAction("NUFFirstJuiceGrabbed", null);
                    }
                }
            }
        }

        /// <summary>
        /// Restarting the close timer first pushes any pending close back to a full CloseFridgeTime
        /// from this refill.
        /// </summary>
        void OnRefillEvent(Consumable consumable)
        {
            TimedCloseFridge();
            Refill(consumable);
        }

        public void Dispose()
        {
            globalEvents.Unsubscribe<OnTappedConsumableEvent>(OnGlobalTappedEvent);
        }

        /// <summary>
        /// Items in every slot are destroyed while the slot locations stay for reuse, and
        /// indicators and tutorial flags are cleared. Stopped refill routines never reach their
        /// Remove, so currentlyRefilling has to be cleared after StopContext.
        /// </summary>
        public override void Reset()
        {
            for (int i = 0; i < info.Beverages.Length; i++)
            {
                DrinksDispenserInfo.BeverageBatchData beverageBatchData = info.Beverages[i];

                foreach (ConsumableItemSlot slot in beverageBatchData.Slots)
                {
                    IConsumableItem slotItem = slot.GetItem(true);
                    slotItem?.Destroy();
                }
            }

            showedFridgeIndicator = false;
            showedDrinkIndicator = false;

            // Destroy any indicators currently shown
            dispenserNUFExecutor.DestroyIndicators();

            coroutineService.StopContext(this);
            currentlyRefilling.Clear();
            // Rebind restarts the animator from its default state.
            animator.AnimatorWrapper.Rebind();
        }

        void OnTappedEvent(Vector3 position, Consumable consumable, string identifier, string animationTrigger)
        {
            // Before the fridge indicator exists, taps are ignored on levels that introduce any
            // drink, so the player cannot open the fridge ahead of the tutorial.
            if(!showedFridgeIndicator) // Only block drinks from showing before we have shown the fridge
            {
                // If we are introducing any of the other drinks we want to prevent user from opening and closing fridge
                if(level.DoesIntroduceConsumable(Consumable.DRINK_APPLE) || level.DoesIntroduceConsumable(Consumable.DRINK_MILK) || level.DoesIntroduceConsumable(Consumable.DRINK_ORANGE))
                {
                    return;
                }
            }

            // Only a tap that carries NONE toggles the Open bool; taps with a drink change nothing
            // here. Each toggle restarts the auto-close timer.
            if (consumable == Consumable.NONE)
            {
                animator.SetBool(info.Open, !animator.GetBool(info.Open));
                TimedCloseFridge();
            }
        }

        /// <summary>
        /// Keeps a single pending close by stopping the previous routine before starting a new one.
        /// With CloseFridgeTime 3, taps at 0 s and 2 s close the fridge at 5 s.
        /// </summary>
        void TimedCloseFridge()
        {
            if (coroutineService.HasContext(this) && closeFridgeCoroutine != null)
            {
                coroutineService.StopCoroutine(this, closeFridgeCoroutine);
            }
            closeFridgeCoroutine = coroutineService.StartCoroutine(CloseFridgeAfter(info.CloseFridgeTime), this);
        }

        IEnumerator CloseFridgeAfter(float time)
        {
            yield return new WaitForSeconds(time);
            animator.SetBool(info.Open, false);
        }

        /// <summary>
        /// Any tapped consumable event except fridge and refill closes the fridge; the identifier
        /// is lowercased, so letter case does not matter.
        /// </summary>
        void OnGlobalTappedEvent(OnTappedConsumableEvent consumableEvent)
        {
            if (consumableEvent.Identifier.ToLower() != "fridge" && consumableEvent.Identifier.ToLower() != "refill")
            {
                animator.SetBool(info.Open, false);
            }
        }

        /// <summary>
        /// Counts the enabled drinks among apple, milk and orange, giving 0 to 3;
        /// CreateItemLocations uses the count minus one as its MaxDrinks index.
        /// </summary>
        int GetConsumablesAmount()
        {
            int amount = 0;
            if (snackPartyService.Level.IsConsumableEnabled(Consumable.DRINK_APPLE)) 
            {
                amount += 1;
            }
            if (snackPartyService.Level.IsConsumableEnabled(Consumable.DRINK_MILK))
            {
                amount += 1;
            }
            if (snackPartyService.Level.IsConsumableEnabled(Consumable.DRINK_ORANGE))
            {
                amount += 1;
            }
            if (amount == 0) return 0;
            return amount;
        }


        /// <summary>
        /// Seconds between visiting successive slots in RefillRoutine.
        /// </summary>
        private const float REFILL_TIME_BETWEEN_BEVERAGE = .13f;
        SnackPartyService snackPartyService;
        DrinksDispenserInfo info;
        TappableInfo tappableInfo;
        DispenserAnimatorInfo animator;
        ConsumableFactoryService consumableFactoryService;
        CoroutineService coroutineService;
        GlobalEvents globalEvents;
        BoneTypeLookup boneTypeLookup;
        DispenserNUFExecutor dispenserNUFExecutor;

        Coroutine showDrinksCoroutine;
        Coroutine closeFridgeCoroutine;
        ConsumableOriginInfo consumableOriginInfo;
        /// <summary>
        /// Drinks whose RefillRoutine is running; Refill checks it so that no second routine works
        /// on the same slots.
        /// </summary>
        List<Consumable> currentlyRefilling = new List<Consumable>();

        /// <summary>
        /// Tutorial stage flags, fridge first and drink second; both must be set before the grab
        /// stage in OnTappedConsumable runs.
        /// </summary>
        bool showedFridgeIndicator;
        bool showedDrinkIndicator;

        bool analyticsFirstNufAddedToInv;
    }
}
