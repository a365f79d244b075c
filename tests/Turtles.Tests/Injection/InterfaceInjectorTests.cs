/*
 * Drives an InterfaceInjector assembled in SetUp and observes what each module does with an
 * injected object. An IUpdatable gets an update each frame until it is removed. An
 * IInjectorInteractor receives a handle that injects and clears objects per context. IInputToggler
 * components found under an injected GameObject follow the input module's state. Push clones the
 * injector as a pushed layer would, and the last test checks that input returns to the lower layer
 * when the clone is disposed.
 */
namespace Turtles.Tests.Injection {
	using System.Collections.Generic;
	using NUnit.Framework;
	using Telrotra.Utils.Injection;
	using Telrotra.Utils.Services;
	using UnityEngine;

	/// <summary>
	/// The interface injector of a flow layer as StateMachine.Create assembles it: a dependency
	/// injector, a CallbackModule on the global UnityCallbackService and an InputTogglerModule.
	/// </summary>
	public class InterfaceInjectorTests : EngineFixture {

		// The first commit's IUpdatables, IInputTogglers and IInjectorInteractors (StateActions,
		// UI components) are not in the build yet, so tiny ones stand in for them.
		public class Counter : IUpdatable {
			/// <summary>
			/// Counts Update calls, so a test can tell for how many frames the callback module kept
			/// the object.
			/// </summary>
			public int Updates;

			public void Update() {
				Updates++;
			}
		}

		/// <summary>
		/// Enabled starts true, so a false value means a module disabled it. The toggler sits on a
		/// child object, and injecting the parent GameObject still reaches it.
		/// </summary>
		public class Toggler : MonoBehaviour, IInputToggler {
			public bool Enabled = true;

			public void EnableInput() {
				Enabled = true;
			}

			public void DisableInput() {
				Enabled = false;
			}
		}

		public class Interactor : IInjectorInteractor {
			/// <summary>
			/// Set when the interface injector registers itself. The context test uses it for
			/// per-scope injection and as a back reference through Target.
			/// </summary>
			public InterfaceInjectorHandle Handle;

			public void RegisterInjector(InterfaceInjectorHandle injector) {
				Handle = injector;
			}
		}

		private InputTogglerModule inputModule;
		private InterfaceInjector interfaceInjector;

		[SetUp]
		public void SetUp() {
			DependencyInjector injector = new DependencyInjector();
			// Aggregating the global locator lets the layer's injector resolve services it does
			// not bind itself.
			injector.Aggregate(GlobalServiceLocator.Instance);
			inputModule = new InputTogglerModule(new InputTogglerManager(), true, name: "Layer");
			interfaceInjector = new InterfaceInjector(new List<IInjectorModule> {
				injector,
				new CallbackModule(GlobalServiceLocator.Instance.Get<UnityCallbackService>()),
				inputModule
			});
		}

		[Test]
		public void AnInjectedUpdatableIsUpdatedEachFrameUntilItIsRemoved() {
			Counter counter = new Counter();

			((IInjectorModule)interfaceInjector).Inject(counter);
			// Three steps while injected, then two after Remove, and Updates stays at 3, so
			// removal stops updates at once.
			Engine.Step(3);
			((IInjectorModule)interfaceInjector).Remove(counter);
			Engine.Step(2);

			Assert.AreEqual(3, counter.Updates);
		}

		[Test]
		public void ClearContextRemovesExactlyTheObjectsOfThatContext() {
			Interactor interactor = new Interactor();
			interfaceInjector.Inject(interactor);
			object scope = new object();
			object otherScope = new object();
			Counter first = new Counter();
			Counter second = new Counter();
			Counter other = new Counter();
			interactor.Handle.InjectForContext(scope, first);
			interactor.Handle.InjectForContext(scope, second);
			interactor.Handle.InjectForContext(otherScope, other);

			// Only the two counters injected under scope are removed. other, under its own scope,
			// is still updated on both steps.
			interactor.Handle.ClearContext(scope);
			Engine.Step(2);

			Assert.AreEqual(0, first.Updates);
			Assert.AreEqual(0, second.Updates);
			Assert.AreEqual(2, other.Updates);
			// The handle points back at the interface injector that registered it.
			Assert.AreSame(interfaceInjector, interactor.Handle.Target);
		}

		[Test]
		public void InjectedTogglersAreDisabledAndEnabledWithTheirLayer() {
			GameObject screen = new GameObject("Screen");
			GameObject button = new GameObject("Button");
			button.transform.SetParent(screen.transform);
			Toggler toggler = button.AddComponent<Toggler>();

			// The module is disabled before the inject, so a newly injected toggler takes the
			// layer's current state instead of waiting for the next toggle.
			inputModule.DisableInput();
			interfaceInjector.Inject(screen);
			Assert.IsFalse(toggler.Enabled, "a toggler injected into a disabled layer starts disabled");

			inputModule.EnableInput();
			Assert.IsTrue(toggler.Enabled);

			inputModule.DisableInput();
			Assert.IsFalse(toggler.Enabled);
		}

		[Test]
		public void ALayerPushedOnTopTakesTheInputOfTheLayerUnderItUntilItCloses() {
			Toggler toggler = new GameObject("Button").AddComponent<Toggler>();
			interfaceInjector.Inject(toggler.gameObject);
			inputModule.EnableInput();

			// LayerActivator.PushStateMachine, then the pushed layer's first state and its close.
			IInterfaceInjector popup = Push();
			Assert.IsFalse(toggler.Enabled);
			popup.Dispose();
			Assert.IsTrue(toggler.Enabled, "closing the pushed layer gives the input back");

			// On the second push the lower layer's module is cycled while the popup is up, and the
			// toggler must stay disabled.
			popup = Push();
			// The layer under a popup that blocks interaction changes state meanwhile.
			inputModule.DisableInput();
			inputModule.EnableInput();
			Assert.IsFalse(toggler.Enabled);
			// The clone carries its own dependency injector, not the parent's instance.
			Assert.AreNotSame(interfaceInjector.GetModule<IDependencyInjector>(), popup.GetModule<IDependencyInjector>());
			// Even with the popup's own input disabled, disposing the popup returns input to the
			// lower layer.
			popup.GetModule<InputTogglerModule>().DisableInput();
			popup.Dispose();
			Assert.IsTrue(toggler.Enabled);
		}

		/// <summary>
		/// Disables the lower layer's input, clones the interface injector through IInjectorModule,
		/// and cycles the clone's input module off and on.
		/// </summary>
		private IInterfaceInjector Push() {
			inputModule.DisableInput();
			IInterfaceInjector popup = ((IInjectorModule)interfaceInjector).Clone() as IInterfaceInjector;
			popup.GetModule<InputTogglerModule>().DisableInput();
			popup.GetModule<InputTogglerModule>().EnableInput();
			return popup;
		}
	}
}
