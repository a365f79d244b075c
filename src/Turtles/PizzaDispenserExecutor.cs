/*
 * Drives a pizza station through animator bools and biomechanic states. SelectedPizza marks the
 * counter full, SelectedTopping marks the topping and starts baking, and PizzaInOven frees the
 * counter and topping bools half a second later so the next pizza can be built. Baking waits for
 * the oven to be empty, shows a timer and oven emission, then spawns the pizza; a grab hands it to
 * the player and clears OvenFull. Tutorial indicators move from base to pizza type to finished.
 */
using System.Collections;
using UnityEngine;
using Telrotra.Utils.Bones;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Injection;

namespace Turtles
{
    public class PizzaDispenserExecutor : BaseToppingDispenserExecutor, IUpdatable
    {
        public void InjectDependencies(PizzaDispenserInfo pizzaDispenserInfo, StationConfigurationExecutor stationConfiguration, IEntity entity, BoneTypeLookup boneTypeLookup, SnackPartyArbiterService snackPartyArbiterService, DispenserNUFExecutor dispenserNUFExecutor)
        {
            stationConfiguration.DisableStationByConfig();
            stationConfiguration.DisableSubstationsThroughAnimator(StationConfigurationExecutor.Stations.Pizza);

            this.pizzaDispenserInfo = pizzaDispenserInfo;
            this.entity = entity;
            this.boneTypeLookup = boneTypeLookup;
            this.snackPartyArbiterService = snackPartyArbiterService;
            this.dispenserNUFExecutor = dispenserNUFExecutor;
        }

        /// <summary>
        /// InvFull mirrors IsInventoryFull every frame, and the base indicator is spawned once.
        /// </summary>
        public void Update()
        {
            animator.SetBool(pizzaDispenserInfo.InvFull, IsInventoryFull);

            if (!showedBaseIndicator && CheckIfNeedToIntroduceConsumable(out IConsumableData consumable))
            {
                dispenserNUFExecutor.SpawnIndicator(boneTypeLookup.GetBone("Consumable_Base"), consumable.IconNoShadow);

                showedBaseIndicator = true;
            }
        }

        protected override void SpawnConsumable()
        {
            base.SpawnConsumable();
        }

        /// <summary>
        /// Queues a topping only while a pizza is on the counter and has none yet; SetToppingBools
        /// receives NONE here, and BakePizza later passes the queued topping.
        /// </summary>
        protected override void SelectTopping(Consumable consumable)
        {
            if (animator.GetBool(pizzaDispenserInfo.CounterFull) && !animator.GetBool(pizzaDispenserInfo.PizzaToppingFull))
            {
                currentTopping.Enqueue(consumable);
                SetToppingBools(Consumable.NONE);
            }
        }

        protected void PizzaToOven()
        {
            coroutineService.StartCoroutine(BakePizza(), this);
        }

        /// <summary>
        /// A refused grab sets Jiggle, whether the base refuses it or the oven is empty. On success
        /// TakePizza is set, the item goes to the player and OvenFull is cleared, which lets a
        /// waiting BakePizza go on.
        /// </summary>
        protected override bool GrabConsumable()
        {
            if (!base.GrabConsumable() || !animator.GetBool(pizzaDispenserInfo.OvenFull))
            {
                animator.SetBool(pizzaDispenserInfo.Jiggle, true);
                return false;
            }

            animator.SetBool(pizzaDispenserInfo.TakePizza, true);
            ProvidePlayerWithItem(currentSpawnedConsumable);

            currentSpawnedConsumable = null;
            
            animator.SetBool(pizzaDispenserInfo.OvenFull, false);

            if(CheckIfNeedToIntroduceConsumable(out IConsumableData consumable))
            {
                dispenserNUFExecutor.DestroyIndicators();
            }

            return true;
        }

        /// <summary>
        /// Bakes one pizza. It first waits frame by frame while OvenFull is set, so a new pizza
        /// waits until the previous one is taken. One timer drives the bake fill and the emission
        /// curve together, and after the spawn it keeps driving OvenTemperature until
        /// TotalOvenEmissionTime. With OvenBakeTime 4 and TotalOvenEmissionTime 6, the oven keeps
        /// glowing for about 2 s after the pizza appears; if the total is not larger, the last loop
        /// does nothing.
        /// </summary>
        protected IEnumerator BakePizza()
        {
            while (animator.GetBool(pizzaDispenserInfo.OvenFull))
            {
                yield return 0;
            }

            yield return new WaitForSeconds(0.5f);

            // Peek reads the oldest queued topping without removing it here.
            SetToppingBools(currentTopping.Peek());

            animator.SetTrigger(pizzaDispenserInfo.PizzaToOven);

            yield return new WaitForSeconds(0.2f);

            animator.SetBool(pizzaDispenserInfo.OvenFull, true);

            info.Timer.Show();

            float timer = 0;
            while (timer < pizzaDispenserInfo.OvenBakeTime)
            {
                animator.SetFloat("OvenTemperature", pizzaDispenserInfo.GetOvenEmission(timer));

                info.Timer.SetFill(timer / pizzaDispenserInfo.OvenBakeTime);

                timer += Time.deltaTime;
                yield return 0;
            }

            info.Timer.Hide();

            animator.SetTrigger(pizzaDispenserInfo.OvenOpen);
            yield return new WaitForSeconds(0.2f);

            SpawnConsumable();

            if (!showedFinishedIndicator && CheckIfNeedToIntroduceConsumable(out IConsumableData consumable))
            {
                dispenserNUFExecutor.DestroyIndicators();
                dispenserNUFExecutor.SpawnIndicator(boneTypeLookup.GetBone("Consumable_Finished"), consumable.IconNoShadow);

                showedFinishedIndicator = true;
            }

            while (timer < pizzaDispenserInfo.TotalOvenEmissionTime)
            {
                animator.SetFloat("OvenTemperature", pizzaDispenserInfo.GetOvenEmission(timer));

                timer += Time.deltaTime;
                yield return 0;
            }
        }

        /// <summary>
        /// Clears CounterFull and PizzaToppingFull after 0.5 s, which lets SelectTopping and the
        /// counter take the next pizza.
        /// </summary>
        protected IEnumerator AllowNextPizza()
        {
            yield return new WaitForSeconds(0.5f);

            animator.SetBool(pizzaDispenserInfo.CounterFull, false);
            animator.SetBool(pizzaDispenserInfo.PizzaToppingFull, false);
        }

        protected override void OnBiomechanicStateEntered(string state)
        {
            base.OnBiomechanicStateEntered(state);
            
            switch (state)
            {
                case "SelectedPizza":
                    animator.SetBool(pizzaDispenserInfo.CounterFull, true);

                    // Show the player the pizza type to tap on if they haven't before
                    if (CheckIfNeedToIntroduceConsumable(out IConsumableData pizza))
                    {
                        // The type indicator is shown once per reset and replaces the base
                        // indicator.
                        if(!showedToppingIndicator)
                        {
                            dispenserNUFExecutor.DestroyIndicators();

                            Transform boneTransform = null;

                            // Each pizza type has its own bone; any other identifier leaves it
                            // null.
                            switch (pizza.Identifier)
                            {
                                case Consumable.PIZZA_PEPERONI:
                                    boneTransform = boneTypeLookup.GetBone("Consumable_Type_01");
                                    break;
                                case Consumable.PIZZA_PINEAPPLE:
                                    boneTransform = boneTypeLookup.GetBone("Consumable_Type_02");
                                    break;
                                case Consumable.PIZZA_VEGGIE:
                                    boneTransform = boneTypeLookup.GetBone("Consumable_Type_03");
                                    break;
                            }

                            dispenserNUFExecutor.SpawnIndicator(boneTransform, pizza.IconNoShadow);

                            showedToppingIndicator = true;
                        }
                    }

                    break;
                case "SelectedTopping":
                    animator.SetBool(pizzaDispenserInfo.PizzaToppingFull, true);
                    
                    // Baking starts even while the oven is busy; BakePizza itself waits for
                    // OvenFull to clear.
                    PizzaToOven();

                    // Destroy current indicator
                    if(showedToppingIndicator && CheckIfNeedToIntroduceConsumable(out IConsumableData consumable))
                    {
                        dispenserNUFExecutor.DestroyIndicators();
                    }

                    break;
                case "PizzaInOven":
                    coroutineService.StartCoroutine(AllowNextPizza(), this);
                    break;
            }
        }

        /// <summary>
        /// Stops this executor's routines after the base cleanup, so no bake keeps running on a
        /// disposed station.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            coroutineService.StopContext(this);
        }

        /// <summary>
        /// Stops every routine in this executor's context, then clears indicators and tutorial
        /// flags so the tutorial starts over.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            coroutineService.StopContext(this);

            // Destroy any indicators currently shown
            dispenserNUFExecutor.DestroyIndicators();

            showedBaseIndicator = false;
            showedToppingIndicator = false;
            showedFinishedIndicator = false;
        }

        PizzaDispenserInfo pizzaDispenserInfo;
        IEntity entity;
        BoneTypeLookup boneTypeLookup;
        SnackPartyArbiterService snackPartyArbiterService;
        DispenserNUFExecutor dispenserNUFExecutor;

        /// <summary>
        /// Tutorial stages: base in Update, pizza type on SelectedPizza, finished once a bake
        /// spawns the pizza.
        /// </summary>
        bool showedBaseIndicator;
        bool showedToppingIndicator;
        bool showedFinishedIndicator;
    }
}
