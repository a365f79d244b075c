using System;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public class ButtonAxis1D : Button, IButtonAxis1D
    {
        readonly Func<float> valueFunc;
        float previousValue;
        float currentValue;
        int lastUpdatedFrame;

        public float Axis => currentValue;
        public float AxisDelta => currentValue - previousValue;

        /// <param name="configuration"></param>
        /// <param name="downFunc">The function used to determine whether this button is signifying a "Down" or not. For example ()=>Input.GetKeyDown(KeyCode.Space)</param>
        /// <param name="valueFunc">The function used when the button is pressed to determine what value it should output. For example ()=>Input.GetKeyDown(KeyCode.LeftArrow) ? -1 : 1"</param>
        public ButtonAxis1D(IInputInteractableConfiguration configuration, Func<bool> downFunc, Func<float> valueFunc) : base(configuration, downFunc)
        {
            this.valueFunc = valueFunc;
        }

        /// <summary>
        /// Derived classes must call base first. The base keeps its own private frame counter, so
        /// this class tracks a separate one.
        /// </summary>
        public override void Update()
        {
            base.Update();

            if (Time.frameCount > lastUpdatedFrame)
            {
                previousValue = currentValue;
                // The value is polled on every updated frame even while the button is up. Axis is
                // not reset to 0 on release.
                currentValue = valueFunc.Invoke();

                lastUpdatedFrame = Time.frameCount;
            }
        }
    }
}
