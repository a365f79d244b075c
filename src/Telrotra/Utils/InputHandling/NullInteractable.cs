/*
 * Stands in for an input that is not present. It implements every interactable interface and
 * reports inert values: Exists is false, the configuration is null, Update does nothing, every
 * flag is false, and every time, axis and delta is zero.
 */
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    /// <summary>
    /// Explicit implementation is required because IAxis1D and IAxis2D both declare Axis and
    /// AxisDelta with different types, so these members can only be reached through an interface
    /// reference.
    /// </summary>
    public class NullInteractable : IInputInteractable, IButton, ITouch, IAxis1D, IAxis2D
    {
        #region IInputInteractable
        IInputInteractableConfiguration IInputInteractable.Configuration { get { return null; } }
        bool IInputInteractable.Exists { get { return false; } }

        void IInputInteractable.Update()
        {
        }

        #endregion

        #region IButton
        float IButton.ButtonDownDuration { get { return 0f; } }
        float IButton.ButtonDownStart { get { return 0f; } }
        bool IButton.IsButtonDown { get { return false; } }
        bool IButton.IsButtonUp { get { return false; } }
        bool IButton.OnButtonDown { get { return false; } }
        bool IButton.OnButtonUp { get { return false; } }
        #endregion

        #region ITouch
        float ITouch.TouchStart { get { return 0f; } }
        float ITouch.TouchEnd { get { return 0f; } }
        float ITouch.TouchDuration { get { return 0f; } }
        bool ITouch.IsTouching { get { return false; } }
        bool ITouch.OnTouchStart { get { return false; } }
        bool ITouch.OnTouchEnd { get { return false; } }
        #endregion

        #region IAxis1D
        float IAxis1D.Axis { get { return 0f; } }
        float IAxis1D.AxisDelta { get { return 0f; } }
        #endregion

        #region IAxis2D

        /// <summary>
        /// All components are zero, so the direction flags below agree with the 0.5 thresholds used
        /// by the other IAxis2D implementations here.
        /// </summary>
        Vector2 IAxis2D.Axis { get { return Vector2.zero; } }
        Vector2 IAxis2D.AxisDelta { get { return Vector2.zero; } }
        float IAxis2D.AxisX { get { return 0f; } }
        float IAxis2D.AxisY { get { return 0f; } }
        float IAxis2D.AxisDeltaX { get { return 0f; } }
        float IAxis2D.AxisDeltaY { get { return 0f; } }
        bool IAxis2D.AxisUp { get { return false; } }
        bool IAxis2D.AxisLeft { get { return false; } }
        bool IAxis2D.AxisDown { get { return false; } }
        bool IAxis2D.AxisRight { get { return false; } }
        #endregion
    }
}
