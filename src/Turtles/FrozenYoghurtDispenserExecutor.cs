/*
 * Drives a frozen yoghurt station through animator bools in two steps. Entering the FroyoToMachine
 * biomechanic state starts a timed preparation in the machine, after which the cup moves to the
 * toppings area. Choosing a topping there fills the cup and spawns the finished consumable, and a
 * grab hands it to the player and empties the toppings area. froyoAtToppings links the steps:
 * preparation waits while a cup is still at the toppings, and a grab needs one there. Tutorial
 * indicators move from base to topping type to finished.
 */
using System.Collections;
using UnityEngine;
using Telrotra.Utils.Bones;
using Telrotra.Utils.Injection;

namespace Turtles
{
	public class FrozenYoghurtDispenserExecutor : BaseToppingDispenserExecutor, IUpdatable
    {
        public void InjectDependencies(FrozenYoghurtDispenserInfo frozenYoghurtDispenserInfo, StationConfigurationExecutor stationConfiguration, BoneTypeLookup boneTypeLookup, DispenserNUFExecutor dispenserNUFExecutor)
        {
            stationConfiguration.DisableStationByConfig();
            stationConfiguration.DisableSubstationsThroughAnimator(StationConfigurationExecutor.Stations.FrozenYoghurt);

            this.frozenYoghurtDispenserInfo = frozenYoghurtDispenserInfo;
            this.boneTypeLookup = boneTypeLookup;
            this.dispenserNUFExecutor = dispenserNUFExecutor;
        }

        /// <summary>
        /// Acts only while the holder bone is active in the hierarchy. The holder's collider is
        /// enabled just when both topping bools are set, and the base indicator is spawned once.
        /// </summary>
        public void Update()
        {
            if (!info.ConsumableHolderBone.gameObject.activeInHierarchy)
            {
                return;
            }

            info.ConsumableHolderBone.gameObject.GetComponent<Collider>().enabled =
                animator.GetBool(frozenYoghurtDispenserInfo.ToppingStationFull) && animator.GetBool(frozenYoghurtDispenserInfo.ToppingFull);

            if(!showedBaseIndicator && CheckIfNeedToIntroduceConsumable(out IConsumableData consumable))
            {
                dispenserNUFExecutor.SpawnIndicator(boneTypeLookup.GetBone("Consumable_Base"), consumable.IconNoShadow);

                showedBaseIndicator = true;
            }
        }

        /// <summary>
        /// Accepts a topping only while a cup is at the toppings and none has been added yet;
        /// ToppingFull, set one frame later by the coroutine, then blocks further toppings until a
        /// grab clears it.
        /// </summary>
        protected override void SelectTopping(Consumable consumable)
        {
            if (animator.GetBool(frozenYoghurtDispenserInfo.ToppingStationFull) && !animator.GetBool(frozenYoghurtDispenserInfo.ToppingFull))
            {
                currentTopping.Enqueue(consumable);

                coroutineService.StartCoroutine(SelectTopping(), this);

                // Show the ending indicator if not shown already
                if(showedToppingIndicator && !showedFinishedIndicator && CheckIfNeedToIntroduceConsumable(out IConsumableData consumable2))
                {
                    dispenserNUFExecutor.DestroyIndicators();
                    dispenserNUFExecutor.SpawnIndicator(boneTypeLookup.GetBone("Consumable_Finished"), consumable2.IconNoShadow);

                    showedFinishedIndicator = true;
                }
            }
        }

        /// <summary>
        /// Sets ToppingFull one frame after the choice, waits 0.5 s for the animation, then fires
        /// SpawnConsumableFroyo and spawns the item.
        /// </summary>
        IEnumerator SelectTopping()
        {
            // Wait for frame to make sure consumable has been activated
            yield return null;

            animator.SetBool(frozenYoghurtDispenserInfo.ToppingFull, true);

            yield return new WaitForSeconds(0.5f);

            animator.SetTrigger(frozenYoghurtDispenserInfo.SpawnConsumableFroyo);

            SpawnConsumable();
        }

        /// <summary>
        /// A grab succeeds only if the base checks pass, a topping was added and a cup is at the
        /// toppings. On success the item goes to the player and both topping bools are cleared, so
        /// the next cup can arrive and be topped.
        /// </summary>
        protected override bool GrabConsumable()
        {
            if(!base.GrabConsumable() || !animator.GetBool(frozenYoghurtDispenserInfo.ToppingFull) || !froyoAtToppings)
            {
                return false;
            }

            froyoAtToppings = false;
            ProvidePlayerWithItem(currentSpawnedConsumable);

            currentSpawnedConsumable = null;

            animator.SetBool(frozenYoghurtDispenserInfo.ToppingFull, false);
            animator.SetBool(frozenYoghurtDispenserInfo.ToppingStationFull, false);

            if (showedFinishedIndicator && CheckIfNeedToIntroduceConsumable(out IConsumableData consumable))
            {
                dispenserNUFExecutor.DestroyIndicators();
            }

            return true;
        }

        /// <summary>
        /// MachineStationFull marks the machine as busy; the coroutine sets it one frame in and
        /// clears it at its end.
        /// </summary>
        protected void PrepareYoghurt()
        {
            if (animator.GetBool(frozenYoghurtDispenserInfo.MachineStationFull))
            {
                return;
            }

            coroutineService.StartCoroutine(PrepareYoghurtCoroutine(), this);

            if(showedBaseIndicator && CheckIfNeedToIntroduceConsumable(out IConsumableData consumable))
            {
                dispenserNUFExecutor.DestroyIndicators();
            }
        }

        /// <summary>
        /// Prepares one cup. It shows a timer that fills from 0 toward 1 over OvenBakeTime (with 2
        /// s, the midpoint shows 0.5) and fires MachineFill, then waits until the previous cup has
        /// been grabbed before sending this one to the toppings. ToppingStationFull is set 0.4 s
        /// after that, and the machine is freed 0.2 s later.
        /// </summary>
        protected IEnumerator PrepareYoghurtCoroutine()
        {
            // Wait for frame to make sure consumable has been activated
            yield return null;

            animator.SetBool(frozenYoghurtDispenserInfo.MachineStationFull, true);

            info.Timer.Show();

            float timer = 0;
            while (timer < frozenYoghurtDispenserInfo.OvenBakeTime)
            {
                info.Timer.SetFill(timer / frozenYoghurtDispenserInfo.OvenBakeTime);

                timer += Time.deltaTime;
                yield return 0;
            }

            info.Timer.Hide();
            animator.SetTrigger(frozenYoghurtDispenserInfo.MachineFill);

            yield return new WaitForSeconds(0.75f);

            // froyoAtToppings is cleared by GrabConsumable or Reset; until then the prepared cup
            // stays in the machine.
            while (froyoAtToppings)
            {
                yield return 0;
            }

            yield return 0;

            froyoAtToppings = true;
            animator.SetTrigger(frozenYoghurtDispenserInfo.ToToppings);

            // Show preview to the type of Fro Yo if it hasn't been shown already
            if(showedBaseIndicator && !showedToppingIndicator && CheckIfNeedToIntroduceConsumable(out IConsumableData consumable))
            {
                Transform boneTransform = null;

                // Only strawberry and mango have a type bone; any other identifier leaves it null.
                switch(consumable.Identifier)
                {
                    case Consumable.FROYO_STRAWBERRY:
                        boneTransform = boneTypeLookup.GetBone("Consumable_Type_01");
                        break;
                    case Consumable.FROYO_MANGO:
                        boneTransform = boneTypeLookup.GetBone("Consumable_Type_02");
                        break;
                }

                dispenserNUFExecutor.SpawnIndicator(boneTransform, consumable.IconNoShadow);

                showedToppingIndicator = true;
            }

            yield return new WaitForSeconds(0.4f);

            animator.SetBool(frozenYoghurtDispenserInfo.ToppingStationFull, true);

            yield return new WaitForSeconds(0.2f);

            animator.SetBool(frozenYoghurtDispenserInfo.MachineStationFull, false);
        }

        protected override void OnBiomechanicStateEntered(string state)
        {
            if (state == "FroyoToMachine")
            {
                PrepareYoghurt();
            }
        }

        /// <summary>
        /// StopContext ends any preparation or topping routine part way through, so froyoAtToppings
        /// is cleared here, because a stopped routine cannot clear it.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            coroutineService.StopContext(this);
            froyoAtToppings = false;

            // Destroy any indicators currently shown
            dispenserNUFExecutor.DestroyIndicators();

            showedBaseIndicator = false;
            showedToppingIndicator = false;
            showedFinishedIndicator = false;
        }

        FrozenYoghurtDispenserInfo frozenYoghurtDispenserInfo;
        bool froyoAtToppings;
        BoneTypeLookup boneTypeLookup;
        DispenserNUFExecutor dispenserNUFExecutor;

        /// <summary>
        /// Tutorial stages: base in Update, topping type when a cup reaches the toppings, finished
        /// after a topping is chosen.
        /// </summary>
        bool showedBaseIndicator;
        bool showedToppingIndicator;
        bool showedFinishedIndicator;
    }
}
