/*
 * A base for dispenser executors. At injection it hides the tappable parts whose consumables the
 * current level does not enable. It adds dispensed items to the player's inventory and reports two
 * tutorial analytics events the first time they apply. It also asks the arbiter whether a queued
 * desire for this dispenser is a consumable the level introduces, and subclasses implement Reset.
 */
using Telrotra.Utils.Actors;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Injection;
using Telrotra.Utils.NUF;
using UnityEngine;

namespace Turtles
{
    public abstract class DispenserExecutor : Executor
    {
        private const string FIRST_PIZZA_PARTY_STATE = "FIRST_PIZZA_PARTY_STATE";
        private const string SECOND_PIZZA_PARTY_STATE = "SECOND_PIZZA_PARTY_STATE";

        protected GameObject graphic;
        /// <summary>
        /// A player without an InventoryInfo counts as full, so GrabConsumable returns false
        /// instead of reaching a missing inventory.
        /// </summary>
        protected bool IsInventoryFull
        {
            get
            {
                InventoryInfo inventoryInfo = playerService.PlayerActor.GetInfo<InventoryInfo>();
                if (inventoryInfo == null)
                {
                    return true;
                }
                else
                {
                    return inventoryInfo.IsFull;
                }
            }
        }
        protected SnackPartyLevelConfiguration level { get { return snackPartyService.Level; } }

        SnackPartyService snackPartyService;
        PlayerService playerService;
        IEntity entity;
        SnackPartyArbiterService snackPartyArbiterService;
        /// <summary>
        /// Set once either first-pizza event is tracked; after that, this dispenser instance tracks
        /// neither event again.
        /// </summary>
        bool hasTakenFirstItem = false;
        NUFScopedService nufScopedService;

        public abstract void Reset();

        public void InjectDependencies
        (
            PlayerService playerService,
            SnackPartyService snackPartyService,
            TappableInfo tappableInfo,
            [InjectionIdentifier("GRAPHIC")] GameObject graphic,
            IEntity entity,
            SnackPartyArbiterService snackPartyArbiterService,
            NUFScopedService nufScopedService)
        {
            this.playerService = playerService;
            this.graphic = graphic;
            this.entity = entity;
            this.snackPartyArbiterService = snackPartyArbiterService;
            this.snackPartyService = snackPartyService;
            this.nufScopedService = nufScopedService;

            // Tappable parts tied to a consumable are active only when the current level enables
            // that consumable; parts with NONE keep their current active state.
            foreach (TappableObject t in tappableInfo.TappableObjects)
            {
                if (t.Consumable != Consumable.NONE)
                {
                    t.gameObject.SetActive(snackPartyService.Level.IsConsumableEnabled(t.Consumable));
                }
            }
        }

        #region Methods

        public bool ProvidePlayerWithItem(IConsumableItem item)
        {
          
            // An event is tracked only when its tutorial state is running and the matching pizza
            // is provided. Whichever fires first sets the flag, so the other cannot fire from this
            // instance.
            if (!hasTakenFirstItem)
            {
                if (nufScopedService.IsRunningState(FIRST_PIZZA_PARTY_STATE) && item.ConsumableData.Identifier == Consumable.PIZZA_PEPERONI)
                {
                    hasTakenFirstItem = true;
                    Analytics.TrackAction("NUFFirstPizzaMade", null);
                }
                else if (nufScopedService.IsRunningState(SECOND_PIZZA_PARTY_STATE) && item.ConsumableData.Identifier == Consumable.PIZZA_PINEAPPLE)
                {
                    hasTakenFirstItem = true;
                    Analytics.TrackAction("NUFFirstPineapplePizzaMade", null);
                }
            }
            
            // Unlike IsInventoryFull, this line expects the player to have an InventoryInfo, and
            // AddItem's result becomes the return value.
            return playerService.PlayerActor.GetInfo<InventoryInfo>().AddItem(item);
        }

        /// <summary>
        /// Scans the arbiter's queued desires for this dispenser in order and returns true with the
        /// first one the level introduces. It returns false with null when the level introduces
        /// nothing new, the dispenser has no desires or no queued item qualifies. E.g. for queue
        /// [A, B] where only B is introduced, the result is B.
        /// </summary>
        protected bool CheckIfNeedToIntroduceConsumable(out IConsumableData consumable)
        {
            consumable = null;

            if (level.DoesLevelIntroduceNewConsumable && snackPartyArbiterService.DoesDispenserHaveDesires(entity, out IConsumableData[] itemsInQueue))
            {
                for (int i = 0; i < itemsInQueue.Length; i++)
                {
                    if (level.DoesIntroduceConsumable(itemsInQueue[i].Identifier))
                    {
                        consumable = itemsInQueue[i];
                        return true;
                    }
                }
            }

            return false;
        }

        

        #endregion
    }
}
