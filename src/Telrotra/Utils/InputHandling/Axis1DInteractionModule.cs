using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    /// <summary>
    /// Picks which controller drives a 1D axis and tracks its value and per-update delta.
    /// </summary>
    public class Axis1DInteractionModule<T> where T : IAxis1D
    {
        #region IAxis1D Implementation
        public float Axis { get; private set; }

        public float AxisDelta { get; private set; }

        public KeyValuePair<IController, T>? UpdateAxis(Dictionary<IController, T> interactablesToCheck, KeyValuePair<IController, T>? activeControllerInteractable, KeyValuePair<IController, T>? lastActiveControllerInteractable, out bool inputChanged)
        {
            // Caller may pass a fixed active pair; only when none is given is one chosen from the
            // candidates.
            inputChanged = false;
            //Assign the new instigator if there was none
            if (!activeControllerInteractable.HasValue)
            {
                activeControllerInteractable = GetActiveAxis(interactablesToCheck, lastActiveControllerInteractable);
            }

            //If there is no active KeyValuePair, then everything has been reset
            if (!activeControllerInteractable.HasValue)
            {
                // Change is reported if either value or delta was nonzero, so a held nonzero
                // value with zero delta also reports its reset.
                if (Axis != 0f || AxisDelta != 0f)
                {
                    inputChanged = true;
                }
                Axis = 0f;
                AxisDelta = 0f;
                return null;
            }

            float currentAxis = Axis;
            float newAxis = activeControllerInteractable.Value.Value.Axis;

            float currentDelta = AxisDelta;
            // Delta is measured against this module's last value, not the interactable's own
            // AxisDelta, so it jumps when the active controller switches.
            float newDelta = newAxis - currentAxis;
            if (currentAxis != newAxis || currentDelta != newDelta)
            {
                this.Axis = newAxis;
                this.AxisDelta = newDelta;
                inputChanged = true;
            }
            return activeControllerInteractable;
        }


        /// <summary>
        /// Priority: the last active pair if it still moves or holds a value, then the first moving
        /// pair, then the first pair with a nonzero value. Returns null when all are zero.
        /// </summary>
        private KeyValuePair<IController, T>? GetActiveAxis(Dictionary<IController, T> interactablesToCheck, KeyValuePair<IController, T>? lastActiveControllerInteractable)
        {
            var axesWithInput = new List<KeyValuePair<IController, T>>();
            var axesWithValue = new List<KeyValuePair<IController, T>>();

            KeyValuePair<IController, T>? activeControllerInteractable = null;
            foreach (KeyValuePair<IController, T> pair in interactablesToCheck)
            {
                IController controller = pair.Key;
                T interactable = pair.Value;
                //Check for cases where we have just started, or are still continuing, a delta
                if (interactable.AxisDelta != 0f)
                {
                    //If there is no last interactable, we are just checking for anything with a delta
                    if (lastActiveControllerInteractable.HasValue)
                    {
                        //If the current interactables match the last one, keep using those
                        if (lastActiveControllerInteractable.Value.Key == controller && lastActiveControllerInteractable.Value.Value.Equals(interactable))
                        {
                            activeControllerInteractable = lastActiveControllerInteractable;
                            break;
                        }
                    }
                    // A moving pair is also added to axesWithValue if its value is nonzero, so it
                    // can win both fallbacks.
                    axesWithInput.Add(pair);
                }

                //If there is no delta, but there is an axis value, then save it as a backup
                if (interactable.Axis != 0f)
                {
                    axesWithValue.Add(pair);
                    //If none have been selected, and there is still no last interactable, the first one is good enough
                    if (!activeControllerInteractable.HasValue && lastActiveControllerInteractable.HasValue)
                    {
                        //If the current interactables match the last one, keep using those
                        if (lastActiveControllerInteractable.Value.Key == controller && lastActiveControllerInteractable.Value.Value.Equals(interactable))
                        {
                            activeControllerInteractable = lastActiveControllerInteractable;
                            break;
                        }
                    }
                }
            }
            //If nothing is using the last active trigger, use the first available controller
            if (!activeControllerInteractable.HasValue && axesWithInput != null && axesWithInput.Count > 0)
            {
                // "First" follows dictionary enumeration order, which is not guaranteed to be
                // stable.
                activeControllerInteractable = axesWithInput[0];
            }
            if (!activeControllerInteractable.HasValue && axesWithValue != null && axesWithValue.Count > 0)
            {
                activeControllerInteractable = axesWithValue[0];
            }
            return activeControllerInteractable;
        }
        #endregion
    }
}
