/*
 * Runs a three-slot taco plank: a shells event drops taco shells onto empty slots, and a stuffing
 * event flies filling onto shelled slots and turns each slot's shell into its finished item. Each
 * fill is a coroutine that tweens one instance per slot with a small stagger. Its Coroutine field
 * blocks a second fill of the same kind until the last tween reports completion. Every frame,
 * Update mirrors slot states into animator bools. An introduction indicator moves in three steps
 * from base to topping type to finished, then clears when a taco is grabbed. Reset clears slots,
 * animator, coroutines and that sequence.
 */
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Animations;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Bones;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class TacoDispenserExecutor : DispenserExecutor, IUpdatable
    {
        [SerializeField] [GuidResource(typeof(GameObject))] private string tacoPrefab;
        [SerializeField] [GuidResource(typeof(GameObject))] private string stuffingPrefab;

        /// <summary>
        /// Hashed once and shared, so the per-frame SetBool calls skip string hashing.
        /// </summary>
        public static readonly int ToppingFullParam = Animator.StringToHash("ToppingFull");
        public static readonly int PlankFullParam = Animator.StringToHash("PlankFull");
        public static readonly int TapStackParam = Animator.StringToHash("Tap_Stack");
        public static readonly int TapToppingTrayParam = Animator.StringToHash("Tap_ToppingTray");
        public static readonly int TacoFilledParam = Animator.StringToHash("TacoFilled");

        private ConsumableFactoryService consumableFactoryService;
        private GlobalEvents globalEvents;
        private TacoDispenserInfo info;
        private TappableInfo tappableInfo;
        private DispenserAnimatorInfo animator;

        private Transform shellsOrigin;
        private Transform stuffingOrigin;

        private CoroutineService coroutineService;
        private AnimatorWrapper animatorWrapper;
        private BoneTypeLookup boneTypeLookup;
        private DispenserNUFExecutor dispenserNUFExecutor;

        /// <summary>
        /// Non-null while a shell fill runs; the fill's completion callback sets it back to null.
        /// </summary>
        private Coroutine ShellRoutine;
        private Coroutine StuffingRoutine;

        /// <summary>
        /// These flags enforce the indicator order: each step checks that the previous flag is set
        /// and its own flag is not.
        /// </summary>
        private bool showedBaseIndicator;
        private bool showedToppingIndicator;
        private bool showedFinishedIndicator;

        public void InjectDependencies(SnackPartyService snackPartyService,
            TacoDispenserInfo tacoInfo,
            TappableInfo tappableInfo,
            ConsumableFactoryService consumableFactoryService,
            DispenserAnimatorInfo animator,
            BoneTypeLookup boneTypeLookup,
            CoroutineService coroutineService,
            AnimatorWrapper animatorWrapper,
            StationConfigurationExecutor stationConfigurationExecutor,
            GlobalEvents globalEvents,
            [InjectionIdentifier("GRAPHIC")] GameObject graphic,
            DispenserNUFExecutor dispenserNUFExecutor)
        {
            this.globalEvents = globalEvents;

            this.info = tacoInfo;
            this.tappableInfo = tappableInfo;
            this.animator = animator;
            this.consumableFactoryService = consumableFactoryService;
            this.coroutineService = coroutineService;
            this.animatorWrapper = animatorWrapper;
            this.boneTypeLookup = boneTypeLookup;
            this.dispenserNUFExecutor = dispenserNUFExecutor;

            shellsOrigin = boneTypeLookup.GetBone("TacoShellOriginPoint");
            stuffingOrigin = boneTypeLookup.GetBone("TacoStuffingOriginPoint");

            //EVENTS
            tacoInfo.AddShellsEvent += OnAddShellsEvent;
            tacoInfo.AddStuffingEvent += OnAddStuffingEvent;

            stationConfigurationExecutor.DisableStationByConfig();

            // Slots are built only when the level enables tacos; otherwise nothing is added to
            // info.Slots here.
            if (snackPartyService.Level.IsConsumableEnabled(Consumable.TACO))
                InitializeItemLocations(boneTypeLookup);
        }

        /// <summary>
        /// Stops every coroutine started with this executor as context, which covers running fills.
        /// </summary>
        public void Dispose()
        {
            info.AddShellsEvent -= OnAddShellsEvent;
            info.AddStuffingEvent -= OnAddStuffingEvent;
            coroutineService.StopContext(this);
        }

        public void Update()
        {
            // With slot states Complete, ShellOnly, ShellOnly this gives ToppingFull false and
            // PlankFull true; with no slots at all, both stay true.
            bool allComplete = true;
            bool shellComplete = true;

            foreach (TacoItemSlot t in info.Slots)
            {
                allComplete &= t.SlotState == TacoItemSlot.TacoState.Complete;
                shellComplete &= t.SlotState == TacoItemSlot.TacoState.Complete || t.SlotState == TacoItemSlot.TacoState.ShellOnly;
            }

            animatorWrapper.SetBool(ToppingFullParam, allComplete);
            animatorWrapper.SetBool(PlankFullParam, shellComplete);

            // Checked every frame until the first indicator appears; after that only the tap
            // handlers advance the sequence.
            if (!showedBaseIndicator)
                if (CheckIfNeedToIntroduceConsumable(out IConsumableData data))
                {
                    dispenserNUFExecutor.SpawnIndicator(boneTypeLookup.GetBone("Consumable_Base"), data.IconNoShadow);
                    showedBaseIndicator = true;
                }
        }

        private void OnAddShellsEvent()
        {
            // Tapping for shells again while shells are still flying does nothing.
            if (ShellRoutine != null)
                return;

            animatorWrapper.SetTrigger(TapStackParam);
            globalEvents.Invoke(new AudioEvent("PLAY", "SNACKPARTY/INTERACTIONS/TACO_SHELLS", graphic));
            // Only Empty slots get a shell, 0.05 s apart on the TACO_TO_PLANK curve; each landing
            // stores the shell as the slot's partial item.
            ShellRoutine = coroutineService.StartCoroutine(
                FillSlotWithObject(
                    GetSlotsWith(TacoItemSlot.TacoState.Empty),
                    () =>
                    {
                        return SpawnTaco().gameObject;
                    },
                    shellsOrigin,
                    (TacoItemSlot slot, GameObject shell) =>
                    {
                        globalEvents.Invoke(new AudioEvent("PLAY", "SNACKPARTY/INTERACTIONS/TACO_LAND", graphic));
                        slot.SetPartialItem(shell.GetComponent<IConsumableItem>());
                    }, 0.05f, "TACO_TO_PLANK", () =>
                    {
                        ShellRoutine = null;
                    }), this);

            // The second step runs only after the base indicator was shown; the old indicator is
            // cleared before the new one is placed at Consumable_Type_01.
            if (showedBaseIndicator && !showedToppingIndicator)
                if (CheckIfNeedToIntroduceConsumable(out IConsumableData data))
                {
                    dispenserNUFExecutor.DestroyIndicators();
                    dispenserNUFExecutor.SpawnIndicator(boneTypeLookup.GetBone("Consumable_Type_01"), data.IconNoShadow);
                    showedToppingIndicator = true;
                }
        }

        private void OnAddStuffingEvent()
        {
            if (StuffingRoutine != null)
                return;

            animatorWrapper.SetTrigger(TapToppingTrayParam);

            globalEvents.Invoke(new AudioEvent("PLAY", "SNACKPARTY/INTERACTIONS/TACO_FILLING_STACK", graphic));
            // Animating slots are included, so stuffing also targets slots whose shells are still
            // in flight.
            StuffingRoutine = coroutineService.StartCoroutine(
                FillSlotWithObject(
                    GetSlotsWith(TacoItemSlot.TacoState.ShellOnly, TacoItemSlot.TacoState.Animating),
                    () =>
                    {
                        return UnityEngine.Object.Instantiate(stuffingPrefab.LoadGUID<GameObject>());
                    },
                    stuffingOrigin,
                    (TacoItemSlot slot, GameObject stuffing) =>
                    {
                        // The flying filling is only a visual; on arrival it is destroyed, and the
                        // slot's partial shell is set as its item without a tween and flagged
                        // TacoFilled on its own animator.
                        UnityEngine.Object.Destroy(stuffing);
                        globalEvents.Invoke(new AudioEvent("PLAY", "SNACKPARTY/INTERACTIONS/TACO_FILLING", graphic));
                        slot.SetItem(slot.PartialItem.GetComponent<IConsumableItem>(), false);
                        slot.PartialItem.GetComponent<Animator>().SetBool(TacoFilledParam, true);
                    }, 0.1f, "TACO_STUFFING", () =>
                    {
                        StuffingRoutine = null;
                    }), this);

            if (showedToppingIndicator && !showedFinishedIndicator)
                if (CheckIfNeedToIntroduceConsumable(out IConsumableData data))
                {
                    dispenserNUFExecutor.DestroyIndicators();
                    dispenserNUFExecutor.SpawnIndicator(boneTypeLookup.GetBone("Consumable_Finished"), data.IconNoShadow);
                    showedFinishedIndicator = true;
                }
        }

        /// <summary>
        /// Fills a variable amount of consumables towards their origin at certain time delays.
        /// </summary>
        private IEnumerator FillSlotWithObject(List<TacoItemSlot> fillSlots, System.Func<GameObject> instanceFunc, Transform origin, System.Action<TacoItemSlot, GameObject> onSlotComplete, float itemDelay = 0.05f, string curveTag = "TACO_TO_PLANK", System.Action onCompleted = null)
        {
            // With nothing to fill, onCompleted is called without any tween or wait.
            if (fillSlots.Count > 0)
            {
                // Every target is marked before the staggered loop, so the whole batch reads as
                // Animating from the start, both to Update's bool checks and to later GetSlotsWith
                // calls.
                foreach (TacoItemSlot t in fillSlots)
                    t.MarkAsAnimating();

                for (int i = 0; i < fillSlots.Count; i++)
                {
                    TacoItemSlot slot = fillSlots[i];
                    GameObject instance = instanceFunc();

                    IConsumableItem item = instance.GetComponent<IConsumableItem>();

                    // Instances with an IConsumableItem tween through the item; other instances
                    // tween as plain GameObjects, and their completion callback is added to their
                    // TweenBehaviour.
                    if (item != null)
                    {
                        slot.TweenToSlot(item, origin, () =>
                        {
                            onSlotComplete(slot, instance);
                        }, curveTag);

                        // Only the last instance of the batch carries the onCompleted callback.
                        if (i == fillSlots.Count - 1)
                            item.AddTweenCallback(0f, () =>
                            {
                                onCompleted?.Invoke();
                            });
                    }
                    else
                    {

                        slot.TweenToSlot(instance, origin, () =>
                        {
                            onSlotComplete(slot, instance);
                        }, curveTag);

                        if (i == fillSlots.Count - 1)
                            instance.GetComponent<TweenBehaviour>().AddCallback(new TweenCallback(0f, () =>
                            {
                                onCompleted?.Invoke();
                            }));
                    }

                    // With three slots and a 0.05 s delay, instances launch at 0, 0.05 and 0.10 s.
                    yield return new WaitForSeconds(itemDelay);
                }
            }
            else
                onCompleted?.Invoke();
        }

        /// <summary>
        /// The result keeps the order of info.Slots and may be empty.
        /// </summary>
        private List<TacoItemSlot> GetSlotsWith(params TacoItemSlot.TacoState[] allowedStates)
        {
            List<TacoItemSlot> slots = new List<TacoItemSlot>();
            foreach (TacoItemSlot slot in info.Slots)
            {
                if (allowedStates.Contains(slot.SlotState))
                    slots.Add(slot);
            }

            return slots;
        }

        private ConsumableBehaviour SpawnTaco()
        {
            return consumableFactoryService.SpawnConsumable(Consumable.TACO);
        }

        /// <summary>
        /// Gets all TappableObjects from the StationManager and adds a TacoItemSlot to TacoDispenserInfo based on a given identifier.
        /// </summary>
        private void InitializeItemLocations(BoneTypeLookup boneTypeLookup)
        {
            List<TappableObject> tappableObjects = tappableInfo.TappableObjects;

            var validSlotMarkers = new List<TappableObject>();

            foreach (TappableObject tappableObject in tappableObjects)
            {
                // A marker counts only if it has no consumable and its ExtraIdentifier equals
                // "tacoslot" ignoring case.
                if (tappableObject.Consumable == Consumable.NONE && tappableObject.ExtraIdentifier.ToLower() == "tacoslot")
                    validSlotMarkers.Add(tappableObject);
            }

            // The first three markers, in TappableObjects order, become plank spots 1 to 3; with
            // fewer than three, the indexing throws, and extra markers are ignored.
            Dictionary<Transform, int> spawnIdentifiers = new Dictionary<Transform, int>()
            {
                {validSlotMarkers[0].transform,Animator.StringToHash("Tap_Plankspot1") },
                {validSlotMarkers[1].transform,Animator.StringToHash("Tap_Plankspot2") },
                {validSlotMarkers[2].transform,Animator.StringToHash("Tap_Plankspot3") },
            };

            foreach (KeyValuePair<Transform, int> slotInfo in spawnIdentifiers)
            {
                // Each slot is anchored at the marker's first child and gets its spot's trigger
                // hash.
                TacoItemSlot newSlot = new TacoItemSlot(slotInfo.Key.GetChild(0), slotInfo.Value, animatorWrapper, null);
                info.Slots.Add(newSlot);
                newSlot.TappedEvent += OnGrabbedTaco;
            }
        }

        private void OnGrabbedTaco(TacoItemSlot tacoItemSlot)
        {
            // Final step: once the finished indicator has been shown, grabbing a taco clears the
            // indicators if the introduction check still passes.
            if (showedFinishedIndicator)
                if (CheckIfNeedToIntroduceConsumable(out IConsumableData data))
                    dispenserNUFExecutor.DestroyIndicators();
        }

        public override void Reset()
        {
            // Clearing the guards lets the next taps start new fills once StopContext below has
            // ended the old coroutines.
            ShellRoutine = null;
            StuffingRoutine = null;

            // Each slot's item is taken out and destroyed; empty slots return null and are
            // skipped.
            foreach (TacoItemSlot slot in info.Slots)
                slot.GetItem(true)?.Destroy();

            // Rebind returns the animator to its default parameter state, so plank bools and
            // triggers start fresh.
            animator.AnimatorWrapper.Rebind();
            coroutineService.StopContext(this);

            dispenserNUFExecutor.DestroyIndicators();

            // Resetting the flags restarts the introduction sequence from the base indicator.
            showedBaseIndicator = false;
            showedToppingIndicator = false;
            showedFinishedIndicator = false;
        }
    }
}
