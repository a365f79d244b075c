using System.Collections.Generic;
using Telrotra.Utils.Injection;
using Telrotra.Utils.NodeRuntime;
using UnityEngine;

namespace Telrotra.Utils.AI
{
	/// <summary>
	/// An actor's behaviour: a state machine that lives on a prefab and runs as a layer over the
	/// actor's own injector. Initialize builds its layer over the actor's module list, so the
	/// modules the actor shares, its injector included, take part in the brain's injection;
	/// Activate starts it, and from then on its links are checked every frame.
	/// </summary>
	public class Brain : StateMachineMonoBehaviour
	{
		[SerializeField]
		private StateMachine stateMachine = new StateMachine();

		public override StateMachine StateMachine
		{
			get { return stateMachine; }
		}

		/// <summary>
		/// A brain without state machine data gets no layer.
		/// </summary>
		public void Initialize(List<IInjectorModule> modules, IDependencyInjector injector)
		{
			// An actor's brain takes no input, so its layer gets no input toggler.
			Activator = stateMachine.Create(injector, false, injector, modules);
		}

		public void Activate()
		{
			stateMachine.Activate();
		}
	}
}
