/*
 * Builds topping-based consumables for a dispenser. It listens for taps on the dispenser and for
 * biomechanic state entries, queues the selected toppings, spawns one consumable at a time onto a
 * holder bone and lets the player grab it. InjectDependencies must run first, because it stores
 * the collaborators and subscribes both handlers. Dispose removes those subscriptions, stops
 * coroutines tied to this instance and destroys any spawned consumable still present. Subclasses
 * fill in SelectTopping and OnBiomechanicStateEntered and decide when to spawn and grab, sharing
 * the topping queue and the spawned-consumable slot.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public abstract class BaseToppingDispenserExecutor : DispenserExecutor, IDisposable
    {
        #region Injected

        protected BaseToppingDispenserInfo info;
        protected DispenserAnimatorInfo animator;
        protected CoroutineService coroutineService;
        protected ConsumableFactoryService consumableFactoryService;
        private BiomechanicStateInfo biomechanicStateInfo;

        #endregion

        #region Member Variables
        
        /// <summary>
        /// Toppings waiting to be spawned, in selection order; SpawnConsumable takes from the front
        /// and Reset empties it.
        /// </summary>
        protected Queue<Consumable> currentTopping = new Queue<Consumable>();
        /// <summary>
        /// The consumable currently on the holder bone; Dispose and Reset destroy its GameObject
        /// when it is set.
        /// </summary>
        protected ConsumableBehaviour currentSpawnedConsumable;
        
        #endregion

        private TappableInfo tappableInfo;

        public void InjectDependencies
        (
            BaseToppingDispenserInfo info,
            DispenserAnimatorInfo animator,
            CoroutineService coroutineService,
            TappableInfo tappableInfo,
            ConsumableFactoryService consumableFactoryService,
            BiomechanicStateInfo biomechanicStateInfo
        )
        {
            this.info = info;
            this.animator = animator;
            this.coroutineService = coroutineService;
            this.consumableFactoryService = consumableFactoryService;
            this.biomechanicStateInfo = biomechanicStateInfo;
            this.tappableInfo = tappableInfo;

            // Both subscriptions are undone in Dispose; until it runs, the infos' events keep
            // calling into this instance.
            this.biomechanicStateInfo.OnStateEntered += OnBiomechanicStateEntered;
            this.tappableInfo.TappedEvent += OnTappedEvent;
        }

        public virtual void Dispose()
        {
            // Coroutines started with this instance as their context are stopped only if the
            // service reports such a context.
            if (coroutineService.HasContext(this))
            {
                coroutineService?.StopContext(this);
            }
            if (currentSpawnedConsumable != null)
            {
                GameObject.Destroy(currentSpawnedConsumable.gameObject);
            }
            biomechanicStateInfo.OnStateEntered -= OnBiomechanicStateEntered;
            tappableInfo.TappedEvent -= OnTappedEvent;
        }

        protected virtual void OnTappedEvent(Vector3 position, Consumable consumable, string identifier, string animationTrigger)
        {
            // A tap carrying no consumable is a control tap: only an identifier equal to "done",
            // compared after ToLower, tries to grab, and any other identifier is ignored.
            if (consumable == Consumable.NONE)
            {
                if (identifier.ToLower() == "done")
                {
                    GrabConsumable();
                }

                return;
            }

            SelectTopping(consumable);
        }

        protected virtual void OnBiomechanicStateEntered(string state)
        {
        }

        protected virtual void SelectTopping(Consumable consumable)
        {
        }

        /// <summary>
        /// Every mapped topping's bool is set to whether it is the given topping, so only the
        /// chosen one ends up true. Mappings whose parameter is blank are skipped. E.g. mappings
        /// for cheese and ham with topping ham give cheese=false, ham=true.
        /// </summary>
        protected virtual void SetToppingBools(Consumable topping)
        {
            foreach (var t in info.ToppingMappings)
            {
                var parameter = info.GetToppingParameter(t.Consumable);
                if (!string.IsNullOrWhiteSpace(parameter) && !string.IsNullOrEmpty(parameter))
                {
                    animator.SetBool(parameter, t.Consumable == topping);
                }
            }
        }

        /// <summary>
        /// Spawns the oldest queued topping on the holder bone; an already held consumable only
        /// triggers an error log before the slot is reassigned.
        /// </summary>
        protected virtual void SpawnConsumable()
        {
            if (currentSpawnedConsumable != null)
            {
                Debug.LogError("Trying to spawn consumable but there already is one.");
            }

            // With an empty queue nothing is spawned and the slot keeps its previous value.
            if (currentTopping.Count == 0)
            {
                Debug.LogWarning("Trying to spawn consumable but there is no selected topping.");
                return;
            }

            currentSpawnedConsumable = consumableFactoryService.SpawnConsumable(currentTopping.Dequeue(),
                info.ConsumableHolderBone);
        }

        /// <summary>
        /// Base check only: returns false when the inventory is full or nothing is spawned and true
        /// otherwise; it moves nothing itself.
        /// </summary>
        protected virtual bool GrabConsumable()
        {
            if (IsInventoryFull || currentSpawnedConsumable == null)
            {
                return false;
            }

            return true;
        }

        public override void Reset()
        {
            if (currentSpawnedConsumable != null)
            {
                GameObject.Destroy(currentSpawnedConsumable.gameObject);
            }
            currentTopping.Clear();

            // Rebinding after clearing the consumable and queue returns the animator to its
            // initial state, dropping topping bools set earlier.
            animator.AnimatorWrapper.Rebind();
        }
    }
}
