/*
 * Stands in as a controller for gaze input while exposing no interactables. Interactables is an
 * empty array created on each read and RegisteredInputInteractables is a lazily created empty
 * list, so GetInteractable always returns default(T) and GetConfigurationForID always returns
 * null. It reports itself as connected and tracked at a fixed zero position and identity rotation.
 * Its motion properties throw NotSupportedException, so callers must not read them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    /// <summary>
    /// Dummy that serves no other purpose than to register as controller to be able to be registerted for GazeInputs
    /// </summary>
    public class GazeController : IController
    {
        public enum ButtonId : byte
        {
            None = 0,
        }
        
        private List<IInputInteractableConfiguration> registeredInputInteractables;
        public IEnumerable<IInputInteractableConfiguration> RegisteredInputInteractables
        {
            get
            {
                if (registeredInputInteractables != null)
                {
                    return registeredInputInteractables;
                }

                registeredInputInteractables = new List<IInputInteractableConfiguration>();
                return registeredInputInteractables;
            }
        }
        
        public IEnumerable<IInputInteractable> Interactables {get { return new IInputInteractable[]{}; }}
        
        public Vector3 LocalPosition { get { return Vector3.zero; } }

        public Quaternion LocalRotation { get { return Quaternion.identity; } }

        public Vector3 AngularAcceleration { get { throw new NotSupportedException(); } }

        public Vector3 Acceleration { get { throw new NotSupportedException(); } }

        public Vector3 LocalSpaceAcceleration { get { throw new NotSupportedException(); }  }

        public Vector3 AngularVelocity { get { throw new NotSupportedException(); } }

        public Vector3 Velocity { get { throw new NotSupportedException(); } }
        
        public bool IsActive { get; set; }
        
        /// <summary>
        /// Always true, so once GazeInputModule connects it, that module's HasController and
        /// default CanBeActivated are true and it is updated every frame.
        /// </summary>
        public bool IsConnected { get { return true; } }

        public bool IsTracked { get { return true; } }

        public bool IsOutOfRange { get { return false; } }

        /// <summary>
        /// Internal, so only code in the same assembly, such as GazeInputModule.Initialize, can
        /// create one.
        /// </summary>
        internal GazeController()
        {
        }

        public T GetInteractable<T>(byte id) where T : IInputInteractable
        {
            foreach (IInputInteractable interactable in Interactables)
            {
                if (interactable is T && interactable.Configuration.ID == id)
                {
                    return (T) interactable;
                }
            }
            
            return default(T);
        }
        
        /// <summary>
        /// Empty because there is nothing to update, though BaseInputModule still calls it each
        /// frame.
        /// </summary>
        public void UpdateInteractables()
        {}

        public IInputInteractableConfiguration GetConfigurationForID(byte id)
        {
            foreach (IInputInteractableConfiguration configuration in RegisteredInputInteractables)
            {
                if (configuration.ID == id)
                {
                    return configuration;
                }
            }
            return null;
        }
    }
}
