using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.InputHandling {

	public interface IInputModule {

		/// <summary>
		/// The disconnect event name is misspelled; subscribers must use it exactly as written.
		/// </summary>
		event Action<IController> ControllerConnectedEvent;     // invoked when a controller registers with the input module, or has been connected if the module supports such events internally
		event Action<IController> ControllerDisonnectedEvent;   // invoked when a controller has been disconnected, if the module supports such functionality

		int NumControllers { get; }     // number of controllers currently contained in the module
		int NumConnectedControllers { get; } // number of controllers currently connected
		bool HasController { get; }     // whether the module has a controller
		/// <summary>
		/// Automatic activation requires this flag; CanBeActivated governs switching to the module
		/// at all.
		/// </summary>
		bool AllowAutomaticActivation { get; } // whether we should allow InputHandling to automatically switch to this input module if it's responsive
		bool CanBeActivated { get; }    // whether we should allow InputHandling to switch to this input module
		IController PrimaryController { get; }  // return the primary controller for this module
		IEnumerable<IController> Controllers { get; } // an enumeration of all controllers registered with this module

		IController GetController(ControllerMask mask); // return a controller corresponding to the passed mask
		/// <summary>
		/// Generic lookup with a default mask of None, for callers that only care about the
		/// controller type.
		/// </summary>
		X GetController<X>(ControllerMask mask = ControllerMask.None) where X : IController;
		void Initialize();
		void Refresh();
	}
}
