using System;
using System.Collections.Generic;
using System.Linq;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    public abstract class BaseInputModule<T> : IInputModule
        where T : IController
    {
        /// <summary>
        /// Seconds of Time.time, which follows the time scale. While the time scale is 0, no
        /// periodic refresh happens.
        /// </summary>
        private const float UPDATE_INTERVAL_FOR_CONTROLLER_REFRESH = 2f;
        
        protected readonly List<T> controllers;
        
        /// <summary> The last timestamp for a controller refresh</summary>
        private float lastRefreshTimestamp;
        
        public IController PrimaryController
        {
            get { return GetPrimaryController(); }
        }
        
        public IEnumerable<IController> Controllers
        {
            // The cast through object relies on interface covariance and only succeeds when T is a
            // reference type.
            get { return (IEnumerable<IController>)(object)controllers; }
        }
        
        public int NumControllers
        {
            get { return controllers.Count; }
        }
        
        public int NumConnectedControllers
        {
            // Counts on every read; nothing is cached.
            get { return controllers.Count(c => c.IsConnected); }
        }

        /// <summary>
        /// Toggles, if the module is allowed to automatically activate when it is the only input module meeting requirements if requested.
        /// Should be set to false for "catch-all" modules like the desktop input module.
        /// </summary>
        public virtual bool AllowAutomaticActivation
        {
            get { return true; }
        }

        public virtual bool CanBeActivated
        {
            get { return HasController; }
        }

        public bool HasController
        {
            get { return controllers.Any(c => c.IsConnected); }
        }
        
        /// <summary>
        /// The empty default handlers let the events be raised without a null check.
        /// </summary>
        public event Action<IController> ControllerConnectedEvent = a => { };
        public event Action<IController> ControllerDisonnectedEvent = a => { };
        
        protected BaseInputModule(ICallbackService callbackService)
        {
            controllers = new List<T>();
            
            // Subscription happens in the constructor, so Update runs every frame from
            // construction on, even before Initialize.
            callbackService.UpdateEvent += Update;
            // This virtual call runs a derived override before the derived constructor body has
            // run, so overrides must not depend on state set there.
            Refresh();
        }

        public abstract void Initialize();
        
        public virtual void Refresh()
        {
            lastRefreshTimestamp = Time.time;
        }

        // Update gets called every frame by the callback service.
        protected virtual void Update()
        {
            // For example, a refresh stamped at 10.0 runs again at 12.0 or later. This relies on
            // Refresh updating lastRefreshTimestamp.
            if (Time.time - lastRefreshTimestamp >= UPDATE_INTERVAL_FOR_CONTROLLER_REFRESH)
            {
                Refresh();
            }
            UpdateControllers();
        }

        /// <param name="controller"></param>
        /// <summary> Use this method instead of accessing controllers directly. This method ensures, that the controller is added, but also notifies, if the connection status changes.</summary>
        protected void ConnectController(T controller)
        {
            // A reconnected controller keeps its single list entry, but the connected event fires
            // on every call.
            if (!controllers.Contains(controller))
            {
                // new controller, a reconnected one is already in the list
                controllers.Add(controller);
            }
            
            ControllerConnectedEvent(controller);
        }

        /// <param name="controller"></param>
        /// <summary> Use this method instead of accessing controllers directly. This method ensures that disconnect notification gets called.</summary>
        protected void DisconnectController(T controller)
        {
            // The controller stays in the list; whether it is updated depends only on its
            // IsConnected value.
            ControllerDisonnectedEvent(controller);
        }
        
        private void UpdateControllers()
        {
            // Update is only called, if the controller is connected
            foreach (T controller in controllers)
            {
                // Disconnected controllers stay in the list but are not polled.
                if (controller.IsConnected)
                {
                    UpdateController(controller);
                }
            }
        }

        public IController GetController(ControllerMask mask)
        {
            foreach (T controller in controllers)
            {
                // None and Any return the first controller in the list, connected or not, and
                // return nothing when the list is empty.
                if (mask == ControllerMask.None || mask == ControllerMask.Any)
                {
                    return controller;
                }
                
                // all non-generic masks only work with LeftRightControllers
                IHandedVRController leftRightController = controller as IHandedVRController;
                if (leftRightController != null)
                {
                    // Hand masks only match controllers implementing IHandedVRController; all
                    // others are skipped for these masks.
                    if ((mask == ControllerMask.PrimaryHand && leftRightController.IsPrimaryHand)
                        || (mask == ControllerMask.SecondaryHand && !leftRightController.IsPrimaryHand)
                        || (mask == ControllerMask.LeftHand && leftRightController.IsLeftHand)
                        || (mask == ControllerMask.RightHand && leftRightController.IsRightHand))
                    {
                        return controller;
                    }
                }
            }

            return default(T);
        }

        public X GetController<X>(ControllerMask mask = ControllerMask.None) where X : IController
        {
            foreach (T controller in controllers)
            {
                if (controller is X)
                {
                    // Going through object is needed because the compiler cannot convert between
                    // the two type parameters directly.
                    X castedController = (X)(object)controller;

                    if (mask == ControllerMask.None || mask == ControllerMask.Any)
                    {
                        return castedController;
                    }

                    // all non-generic masks only work with LeftRightControllers
                    IHandedVRController leftRightController = castedController as IHandedVRController;
                    if (leftRightController != null)
                    {
                        if ((mask == ControllerMask.PrimaryHand && leftRightController.IsPrimaryHand)
                            || (mask == ControllerMask.SecondaryHand && !leftRightController.IsPrimaryHand)
                            || (mask == ControllerMask.LeftHand && leftRightController.IsLeftHand)
                            || (mask == ControllerMask.RightHand && leftRightController.IsRightHand))
                        {
                            return castedController;
                        }
                    }
                }
            }

            return default(X);
        }

        /// <summary>
        /// Return the first left or right controller that is primary. Only if that fails return the first controller. Only relevant for left and right controllers.
        /// </summary>
        /// <returns></returns>
        protected virtual T GetPrimaryController()
        {
            // try to get the primary hand left or right
            foreach (T controller in controllers)
            {
                IHandedVRController leftOrRightController = controller as IHandedVRController;
                if (leftOrRightController != null && leftOrRightController.IsPrimaryHand)
                {
                    return (T)(object)leftOrRightController;
                }
            }
            
            // If no handed controller is primary, the first controller is returned, or null when
            // the list is empty.
            return controllers.FirstOrDefault();
        }

        protected virtual void UpdateController(T controller)
        {
            // update buttons
            controller.UpdateInteractables();
        }
    }
}
