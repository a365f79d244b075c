/*
 * Exposes the mouse through Unity's Input class as three Button interactables for the left, right
 * and middle buttons. It also provides four Axis2D interactables for scroll, cursor position,
 * per-frame movement and an accumulated thumbstick-style value. As in KeyboardController, the
 * constructor creates each interactable from the configuration found under its ButtonId and
 * registers it with the base class. The controller always reports itself connected, so
 * BaseInputModule updates it every frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public class MouseController : BaseController
    {
        /// <summary>
        /// Values are explicit, so the byte IDs stay fixed if members are reordered. The first
        /// three use Button configurations and the rest use Axis2D.
        /// </summary>
        public enum ButtonId : byte
        {
            None = 0,
            Left = 1,
            Right = 2,
            Middle = 3,
            MousePosition = 4,
            MouseDelta = 5,
            MouseMovementToThumbstick = 6,
            ScrollWheel = 7,
        }
        
        private List<IInputInteractableConfiguration> registeredInputInteractables;
        public override IEnumerable<IInputInteractableConfiguration> RegisteredInputInteractables
        {
            get
            {
                // Created once on first read, which happens in the constructor's first
                // GetConfigurationForID call.
                if (registeredInputInteractables != null)
                {
                    return registeredInputInteractables;
                }

                registeredInputInteractables = new List<IInputInteractableConfiguration>();
                registeredInputInteractables.Add(new InputInteractableConfiguration<Button>(ButtonId.Left.ToString(), (byte) ButtonId.Left));
                registeredInputInteractables.Add(new InputInteractableConfiguration<Button>(ButtonId.Right.ToString(), (byte) ButtonId.Right));
                registeredInputInteractables.Add(new InputInteractableConfiguration<Button>(ButtonId.Middle.ToString(), (byte) ButtonId.Middle));
                registeredInputInteractables.Add(new InputInteractableConfiguration<Axis2D>(ButtonId.MousePosition.ToString(), (byte) ButtonId.MousePosition));
                registeredInputInteractables.Add(new InputInteractableConfiguration<Axis2D>(ButtonId.MouseDelta.ToString(), (byte) ButtonId.MouseDelta));
                registeredInputInteractables.Add(new InputInteractableConfiguration<Axis2D>(ButtonId.MouseMovementToThumbstick.ToString(), (byte) ButtonId.MouseMovementToThumbstick));
                registeredInputInteractables.Add(new InputInteractableConfiguration<Axis2D>(ButtonId.ScrollWheel.ToString(), (byte) ButtonId.ScrollWheel));
                return registeredInputInteractables;
            }
        }

        public Axis2D ScrollWheel { get; private set; }
        public Axis2D MousePosition { get; private set; }
        public Axis2D MouseDelta { get; private set; }
        public Axis2D MouseMovementToThumbstick { get; private set; }
        
        public Button MouseLeft { get; private set; }
        public Button MouseRight { get; private set; }
        public Button MouseMiddle { get; private set; }
        
        public override bool IsConnected { get { return true; } }

        public MouseController()
        {
            ScrollWheel = new Axis2D(GetConfigurationForID((byte) ButtonId.ScrollWheel), () => Input.mouseScrollDelta);
            // Input.mousePosition is a Vector3 in pixels, and the lambda's conversion to Vector2
            // drops z.
            MousePosition = new Axis2D(GetConfigurationForID((byte) ButtonId.MousePosition), () => Input.mousePosition);
            // "Mouse X" and "Mouse Y" are the default Input Manager axes, giving this frame's
            // movement scaled by their sensitivity settings.
            MouseDelta = new Axis2D(GetConfigurationForID((byte) ButtonId.MouseDelta), () => new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")));
            // Passed as a method group because the value depends on the interactable's own current
            // Axis, which is read inside MouseMovementToThumbstickValueFunc.
            MouseMovementToThumbstick = new Axis2D(GetConfigurationForID((byte) ButtonId.MouseMovementToThumbstick), MouseMovementToThumbstickValueFunc);
            
            // Unity numbers mouse buttons 0 = left, 1 = right, 2 = middle, and GetMouseButton is
            // true while the button is held.
            MouseLeft = new Button(GetConfigurationForID((byte) ButtonId.Left), () => Input.GetMouseButton(0));
            MouseRight = new Button(GetConfigurationForID((byte) ButtonId.Right), () => Input.GetMouseButton(1));
            MouseMiddle = new Button(GetConfigurationForID((byte) ButtonId.Middle), () => Input.GetMouseButton(2));
            
            RegisterInteractable(ScrollWheel);
            RegisterInteractable(MousePosition);
            RegisterInteractable(MouseDelta);
            RegisterInteractable(MouseMovementToThumbstick);
            
            RegisterInteractable(MouseLeft);
            RegisterInteractable(MouseRight);
            RegisterInteractable(MouseMiddle);
        }
        
        private Vector2 MouseMovementToThumbstickValueFunc()
        {
            // we want:
            // - reasonably linear movement not affected by Screen.dpi
            // - most movement should happen when you use (sub) 5CM per second though. Given that DPI tends to be about 250-350 and that below 10CM/s should be rare, we divide: 3 || 10
            float cmPerSecondAdjust = 3f;
            float mouseX = Input.GetAxis("Mouse X");
            float mouseY = Input.GetAxis("Mouse Y");
            // For example, Mouse X = 9 at 300 dpi adds 9 / 300 / 3 = 0.01. Screen.dpi is 0 when
            // Unity cannot determine it, and 300 is used then.
            float dpi = Screen.dpi > 0f ? Screen.dpi : 300f;
            Vector2 newPosition = new Vector2(mouseX / dpi / cmPerSecondAdjust, mouseY / dpi / cmPerSecondAdjust);
            // Adds this frame's increment to the value currently reported by
            // MouseMovementToThumbstick.Axis. For example, with an Axis of (0.5, 0) and Mouse X =
            // 9 at 300 dpi, the result is (0.51, 0).
            return MouseMovementToThumbstick.Axis + newPosition;
        }
    }
}
