using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    /// <summary>
    /// 2D counterpart of Axis1DInteractionModule, with the same selection rules and direction flags
    /// at a 0.5 threshold.
    /// </summary>
    public class Axis2DInteractionModule<T> where T : IAxis2D
    {
        public Vector2 Axis { get; private set; }

        public Vector2 AxisDelta { get; private set; }

        public bool AxisUp { get { return Axis.y >= 0.5f; } }

        public bool AxisLeft { get { return Axis.x <= -0.5f; } }

        public bool AxisDown { get { return Axis.y <= -0.5f; } }

        public bool AxisRight { get { return Axis.x >= 0.5f; } }

        public KeyValuePair<IController, T>? UpdateAxis(Dictionary<IController, T> interactablesToCheck, KeyValuePair<IController, T>? activeControllerInteractable, KeyValuePair<IController, T>? lastActiveControllerInteractable, out bool inputChanged)
        {
            inputChanged = false;
            //Assign the new instigator if there was none
            if (!activeControllerInteractable.HasValue)
            {
                activeControllerInteractable = GetActiveAxis(interactablesToCheck, lastActiveControllerInteractable);
            }

            //If there is no active KeyValuePair, then everything has been reset
            if (!activeControllerInteractable.HasValue)
            {
                // A reset is reported when either the value or the delta
                // was nonzero.
                if (Axis != Vector2.zero || AxisDelta != Vector2.zero)
                {
                    inputChanged = true;
                }
                Axis = Vector2.zero;
                AxisDelta = Vector2.zero;
                return null;
            }

            Vector2 currentAxis = Axis;
            Vector2 newAxis = activeControllerInteractable.Value.Value.Axis;

            Vector2 currentDelta = AxisDelta;
            // For example, a previous axis of (0.2, 0) and a new one of (0.5, 0.1) give a delta of
            // (0.3, 0.1).
            Vector2 newDelta = newAxis - currentAxis;
            if (currentAxis != newAxis || currentDelta != newDelta)
            {
                this.Axis = newAxis;
                this.AxisDelta = newDelta;
                inputChanged = true;
            }
            return activeControllerInteractable;
        }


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
                if (interactable.AxisDeltaX != 0f || interactable.AxisDeltaY != 0f)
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
                    axesWithInput.Add(pair);
                }

                //If there is no delta, but there is an axis value, then save it as a backup
                if (interactable.Axis != Vector2.zero)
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
                activeControllerInteractable = axesWithInput[0];
            }
            if (!activeControllerInteractable.HasValue && axesWithValue != null && axesWithValue.Count > 0)
            {
                activeControllerInteractable = axesWithValue[0];
            }
            return activeControllerInteractable;
        }
    }
}
