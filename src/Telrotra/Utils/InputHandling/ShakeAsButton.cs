/*
 * Lets a shake be read as a button: shaking counts as held, the shake's start and end become the
 * button's down and up events, and the button's start time and duration are the shake's. It also
 * forwards every IShake member to the wrapped shake, and Update only updates that shake, so one
 * call drives both views.
 */
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public class ShakeAsButton : IButton, IShake
    {
        #region IInputInteractable
        /// <summary>
        /// This configuration belongs to the wrapper and is independent of the wrapped shake's
        /// configuration.
        /// </summary>
        public IInputInteractableConfiguration Configuration { get; }

        public float ButtonDownDuration { get { return shake.ShakeDuration; } }

        public float ButtonDownStart { get { return shake.ShakeStart; } }

        public bool IsButtonDown { get { return shake.IsShaking; } }

        /// <summary>
        /// This is true on every update without a shake, unlike OnButtonUp, which follows the
        /// shake's end event.
        /// </summary>
        public bool IsButtonUp { get { return !shake.IsShaking; } }

        public bool OnButtonDown { get { return shake.OnShakeStarted; } }

        public bool OnButtonUp { get { return shake.OnShakeEnded; } }
        #endregion

        #region IShake
        public bool Exists
        {
            get { return shake.Exists; }
        }

        public Vector3 ShakeDelta
        {
            get { return shake.ShakeDelta; }
        }

        public float ShakeDuration
        {
            get { return shake.ShakeDuration; }
        }

        public float ShakeStart
        {
            get { return shake.ShakeStart; }
        }

        public bool IsShaking
        {
            get { return shake.IsShaking; }
        }

        public bool OnShakeStarted
        {
            get { return shake.OnShakeStarted; }
        }

        public bool OnShakeEnded
        {
            get { return shake.OnShakeEnded; }
        }
        #endregion

        #region fields
        IShake shake;
        #endregion

        #region constructor
        public ShakeAsButton(IInputInteractableConfiguration configuration, IShake shake)
        {
            this.Configuration = configuration;
            this.shake = shake;
        }
        #endregion

        #region IInteractable
        public void Update()
        {
            shake.Update();
        }
        #endregion
    }
}
