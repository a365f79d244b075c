using System.Collections.Generic;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Animations;
using Turtles;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    /// <summary>
    /// Shows or hides a food station and its sub stations according to which consumables the level
    /// enables.
    /// </summary>
    public class StationConfigurationExecutor : Executor
    {
        private TappableInfo tappableInfo;
        private SnackPartyLevelConfiguration level;
        private List<TappableObject> AllTappableObjects;
        /// <summary>
        /// Holds only tappables bound to a consumable; CheckSubstations appends without clearing,
        /// so a second call would add duplicates.
        /// </summary>
        private List<TappableObject> SubStations = new List<TappableObject>();
        private AnimatorWrapper animatorWrapper;
        private GameObject graphic;

        /// <summary>
        /// Values match the switch in DisableSubstationsThroughAnimator; a new station needs its
        /// own case there.
        /// </summary>
        public enum Stations : byte {
            Pizza,
            Fridge,
            FrozenYoghurt
        }

        /// <summary>
        /// Makes an object enabled or disabled and also checks and enables or disables its graphic.
        /// </summary>
        private void SetTappableActive(TappableObject tappable, bool active) {
            tappable.gameObject.SetActive(active);

            if (tappable.GraphicReference != null)
                tappable.GraphicReference.SetActive(active);
        }

        /// <summary>
        /// Checks and initializes the special sub stations.
        /// </summary>
        private void CheckSubstations(List<TappableObject> tappableObjects, SnackPartyLevelConfiguration config) {
            // The config argument is not read; selection rests only on a consumable other than
            // NONE.
            foreach (TappableObject tappableObject in tappableObjects) {
                if (tappableObject.Consumable != Consumable.NONE)
                    SubStations.Add(tappableObject);
            }
        }

        /// <summary>
        /// Sets the animator parameters of the given station's sub stations to whether their consumables are enabled.
        /// </summary>
        public void DisableSubstationsThroughAnimator(Stations station) {
            switch (station) {
                case Stations.Pizza:
                    animatorWrapper.SetBool(Animator.StringToHash("ActivePepperoniTopping"), level.IsConsumableEnabled(Consumable.PIZZA_PEPERONI));
                    animatorWrapper.SetBool(Animator.StringToHash("ActivePineappleTopping"), level.IsConsumableEnabled(Consumable.PIZZA_PINEAPPLE));
                    animatorWrapper.SetBool(Animator.StringToHash("ActiveVeggieTopping"), level.IsConsumableEnabled(Consumable.PIZZA_VEGGIE));
                    break;

                case Stations.Fridge:
                    animatorWrapper.SetBool(Animator.StringToHash("ActiveTopFridge"), level.IsConsumableEnabled(Consumable.DRINK_APPLE));
                    animatorWrapper.SetBool(Animator.StringToHash("ActiveMiddleFridge"), level.IsConsumableEnabled(Consumable.DRINK_MILK));
                    animatorWrapper.SetBool(Animator.StringToHash("ActiveBottomFridge"), level.IsConsumableEnabled(Consumable.DRINK_ORANGE));
                    break;

                case Stations.FrozenYoghurt:
                    animatorWrapper.SetBool(Animator.StringToHash("ActiveStrawberryTopping"), level.IsConsumableEnabled(Consumable.FROYO_STRAWBERRY));
                    animatorWrapper.SetBool(Animator.StringToHash("ActiveMangoTopping"), level.IsConsumableEnabled(Consumable.FROYO_MANGO));
                    break;

                default: // Dont do anything.
                    break;
            }
        }

        /// <summary>
        /// Injection of the dependencies needed to use this class.
        /// </summary>
        public void InjectDependencies(TappableInfo tappableInfo, SnackPartyService snackParty, [InjectionIdentifier("GRAPHIC")] GameObject graphic, AnimatorWrapper animatorWrapper) {
            this.animatorWrapper = animatorWrapper;
            this.graphic = graphic;

            AllTappableObjects = tappableInfo.TappableObjects;
            level = snackParty.Level;

            CheckSubstations(AllTappableObjects, level);
            // Everything starts visible; hiding by config is a separate call after injection.
            EnableStationAndSubstations();
        }

        /// <summary>
        /// Enables the station and sub stations.
        /// </summary>
        public void EnableStationAndSubstations() {
            foreach (TappableObject tappable in AllTappableObjects)
                SetTappableActive(tappable, true);

            graphic.gameObject.SetActive(true);
        }

        /// <summary>
        /// Uses the SnackPartyLevelConfiguration to disable this station and substations if not needed.
        /// Use EnableStationAndSubstations() to make these visible to the player again.
        /// </summary>
        public void DisableStationByConfig() {
            bool hideStation = true;

            foreach (TappableObject tappable in SubStations)
                if (!level.IsConsumableEnabled(tappable.Consumable))
                    SetTappableActive(tappable, false);
                else hideStation = false;

            if (hideStation)
                DisableStation();
        }

        /// <summary>
        /// Disables the sub stations whose consumable is not enabled in the level configuration.
        /// </summary>
        public void DisableSubstationsByConfig() {
            foreach (TappableObject tappable in SubStations)
                if (!level.IsConsumableEnabled(tappable.Consumable))
                    SetTappableActive(tappable, false);
        }

        /// <summary>
        /// Makes the graphic object of this station deactivated. Does not disable the station's script or object. Regardless if there are active pieces in the station.
        /// </summary>
        public void DisableStation() {
            graphic.SetActive(false);
        }
    }
}
