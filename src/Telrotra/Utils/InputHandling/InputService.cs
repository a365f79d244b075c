/*
 * Gathers the input modules and exposes the active one. The constructor forwards each module's
 * connect and disconnect events as service events tagged with the module, then initializes the
 * modules in list order. The first module that can be activated and allows automatic activation
 * becomes active. If none qualifies yet, the check runs again on every UpdateEvent from the
 * callback service and unsubscribes once a module is active. Controller queries are forwarded to
 * the active module.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.InputHandling
{
    public class InputService : IBootstrapService
    {
        List<IInputModule> inputModules;
        ICallbackService callbackService;

        IInputModule activeInputModule;
        public IEnumerable<IInputModule> AvailableInputModules
        {
            get { return inputModules; }
        }
        public IInputModule ActiveInputModule
        {
            get
            {
                return activeInputModule;
            }
            set
            {
                // The change event fires only when the value actually changes, including a change
                // to null. The events start with an empty delegate, so raising them needs no null
                // check.
                if (value != activeInputModule)
                {
                    activeInputModule = value;
                    ActiveInputModuleChangedEvent(value);
                }
            }
        }

        /// <summary>
        /// With no active module, these return an empty list, null, 0 and false.
        /// </summary>
        public IEnumerable<IController> Controllers => ActiveInputModule?.Controllers ?? new List<IController>();

        public IController PrimaryController => ActiveInputModule?.PrimaryController;

        public int NumControllers => ActiveInputModule?.NumControllers ?? 0;

        public int NumConnectedControllers => ActiveInputModule?.NumConnectedControllers ?? 0;

        public bool HasController => ActiveInputModule?.HasController ?? false;

        public event Action<IInputModule> ActiveInputModuleChangedEvent = delegate { };
        public event Action<IInputModule, IController> ControllerConnectedEvent = delegate { };
        public event Action<IInputModule, IController> ControllerDisconnectedEvent = delegate { };

        public InputService(List<IInputModule> inputModules, ICallbackService callbackService)
        {
            this.inputModules = inputModules;
            this.callbackService = callbackService;
            foreach (IInputModule inputModule in inputModules)
            {
                // A foreach variable is fresh on each iteration, so each lambda reports the module
                // it was attached to.
                inputModule.ControllerConnectedEvent += c => ControllerConnectedEvent(inputModule, c);
                inputModule.ControllerDisonnectedEvent += c => ControllerDisconnectedEvent(inputModule, c);
                // Initialize runs after the handlers are attached, so connections raised during
                // initialization are forwarded.
                inputModule.Initialize();
            }

            // The update handler is attached before the first check, so an immediate match
            // detaches it straight away.
            callbackService.UpdateEvent += Update;
            CheckForActiveInputModule();

        }

        public void Refresh()
        {
            ActiveInputModule?.Refresh();
        }

        /// <summary>
        /// This requires an active module, because it has no fallback when none is set.
        /// </summary>
        public IController GetController(ControllerMask mask)
        {
            return ActiveInputModule.GetController(mask);
        }

        public T GetController<T>(ControllerMask mask) where T : IController
        {
            return ActiveInputModule.GetController<T>(mask);
        }

        /// <summary>
        /// This returns the first module of type T in list order, or default(T), which is null for
        /// reference types, when there is none.
        /// </summary>
        public T GetInputModule<T>() where T : IInputModule
        {
            foreach (IInputModule m in AvailableInputModules)
            {
                if (m is T)
                {
                    return (T) m;
                }
            }

            return default(T);
        }

        void Update()
        {
            CheckForActiveInputModule();
        }

        void CheckForActiveInputModule()
        {
            // If a module was set through the property in the meantime, polling stops on the next
            // update without choosing one.
            if (ActiveInputModule != null)
            {
                callbackService.UpdateEvent -= Update;
                return;
            }

            foreach (IInputModule inputModule in inputModules)
            {
                if (inputModule.CanBeActivated && inputModule.AllowAutomaticActivation)
                {
                    ActiveInputModule = inputModule;
                    callbackService.UpdateEvent -= Update;
                    return;
                }
            }
        }
    }
}
