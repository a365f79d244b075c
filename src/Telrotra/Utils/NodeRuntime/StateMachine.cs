/*
 * Resolves a state machine asset from its GUID, builds a LayerActivator for it and starts it.
 * Create assembles the injection: a default or supplied injector, an AnchoredContextManager, a
 * callback module and, when interactive, an input-toggling module, all wrapped in an
 * InterfaceInjector. That injector goes to the activator together with the override state and link
 * entries. Activate must follow Create; it starts the activator in the active scene and raises
 * LayerActivatedEvent.
 */
using System.Collections.Generic;

using Telrotra.Utils.Extensions;
using Telrotra.Utils.Injection;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.ObjectContext;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;

using UnityEngine;
using UnityEngine.SceneManagement;
using Telrotra.Utils.Logging;

namespace Telrotra.Utils.NodeRuntime
{
	[System.Serializable]
	public class StateMachine
	{
		[SerializeField][GuidResource(typeof(StateMachineData))] string stateMachine = null;

		[SerializeField][HideInInspector] List<StateActionTemplate> actionEntries = new List<StateActionTemplate>();
		/// <summary>
		/// When present this collection replaces the corresponding state entries from the model
		/// </summary>
		public List<StateActionTemplate> OverrideStateEntries {get{return actionEntries;}}
		
		[SerializeField][HideInInspector] List<RuleTemplate> linkEntries = new List<RuleTemplate>();
		/// <summary>
		/// When present this collection replaces the corresponding link entries from the model
		/// </summary>
		public List<RuleTemplate> OverrideLinkEntries { get {return linkEntries;} }
		
		[SerializeField][HideInInspector] List<StateMachineData> innerStateMachineEntries = new List<StateMachineData>();
		public List<StateMachineData> InnerStateMachineEntries { get {return innerStateMachineEntries;} }
		
		LayerActivator activator = null;
		IStateMachineData machine = null;
		
		string lastMachine = null;
		
		public IStateMachineData StateMachineData
		{
			get
			{
				// Reloads when nothing is cached or the GUID field has changed since the last
				// load, so editing stateMachine takes effect on the next read; an empty GUID
				// clears the cache.
				if(machine == null || lastMachine != stateMachine)
				{
					lastMachine = stateMachine;
					if(!string.IsNullOrEmpty(stateMachine))
					    machine = stateMachine.LoadGUIDIfAvailable<StateMachineData>();
					else
					    machine = null;
				}
				
				return machine;
			}
			set 
			{
				// Recording the current GUID stops a reload from replacing the assigned model
				// until the stateMachine field changes.
				machine = value;
				lastMachine = stateMachine;
			}
		}

		/// <summary>
		/// Expose the current state from the activator
		/// </summary>
		public IState CurrentState { get { return activator == null ? null : activator.CurrentState; } }
		
		public System.Action<LayerActivator> LayerActivatedEvent = (LayerActivator a) => { };
		
		public LayerActivator CreateAndActivate(IDependencyInjector serviceLocator, bool hasInteractivity = true, IDependencyInjector injector = null, List<IInjectorModule> customModules = null)
		{
			Create(serviceLocator, hasInteractivity, injector, customModules);
			Activate();
			return activator;
		}
		
		public LayerActivator Create(IDependencyInjector serviceLocator, bool hasInteractivity = true, IDependencyInjector injector = null, List<IInjectorModule> customModules = null)
		{
			// Without a model nothing is built, and the previous activator, possibly null, is
			// returned unchanged.
			if(StateMachineData == null)
				return activator;

			var service = serviceLocator.Get<UnityCallbackService>(globalFallback: true);

			if(customModules == null)
			    customModules = new List<IInjectorModule>();

			// A new injector pulls in the service locator's bindings through Aggregate; a supplied
			// injector is used as it is.
			var instance = injector == null ? new DependencyInjector("InjectDependencies", "InjectDependencies") : injector;

			if(injector == null)
			    instance.Aggregate(serviceLocator);

			// An AnchoredContextManager is bound only when the injector does not already have one.
			if(!instance.Contains<AnchoredContextManager>())
			    instance.Bind<AnchoredContextManager>().ToInstance(new AnchoredContextManager());

			// These modules are appended to the caller's list when one is passed, so reusing one
			// list across calls accumulates modules.
			customModules.Add(instance);
			customModules.Add(new CallbackModule(service));

			if(hasInteractivity)
			    customModules.Add(new InputTogglerModule(new InputTogglerManager(), StateMachineData.BlockInteraction, name: StateMachineData.Name));

			var injector2 = new InterfaceInjector(customModules);

			activator = new LayerActivator(StateMachineData, injector2, serviceLocator.Get<LoadingScreenManager>(globalFallback: true), OverrideStateEntries, OverrideLinkEntries);
			
			return activator;
		}
		
		public void Activate()
		{
			if(activator != null)
			{
				activator.Activate(SceneManager.GetActiveScene().name);
				LayerActivatedEvent(activator);
			}
			else
			{
			    LogUtil.Error("[System]", this, "No activator to activate!");
			}
		}
	}
}
