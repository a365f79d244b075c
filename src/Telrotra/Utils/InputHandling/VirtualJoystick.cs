namespace Telrotra.Utils.InputHandling
{
    /// <summary>
    /// On-screen joystick settings shared with JoystickHelper.
    /// </summary>
    public class VirtualJoystick
    {
        /// <summary>
        /// Joystick reports the stick's deflection from its centre, clamped to the context
        /// graphic. AimingJoystick and VirtualMouse report the finger's movement since the last
        /// frame; the aiming joystick keeps its indicator visible and recentres it on release.
        /// </summary>
        public enum JoystickInputType
        {
            Joystick,
            AimingJoystick,
            VirtualMouse
        }
    }
}
