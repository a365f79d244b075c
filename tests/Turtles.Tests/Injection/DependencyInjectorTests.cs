/*
 * Checks DependencyInjector by binding values on a fresh injector made in SetUp and reading them
 * back through Get, Instantiate, Inject and ResolveAll. The tests cover constructor and method
 * injection, the fall-through from own bindings to aggregated injectors, null or default results
 * for unbound types, rebinding and unbinding a key, how many times a factory runs, and factories
 * that rebind a key while that key is still being resolved.
 */
namespace Turtles.Tests.Injection {
	using NUnit.Framework;
	using UnityEngine;
	using Telrotra.Utils.Injection;
	using Telrotra.UtilsTests.Injection;

	public class DependencyInjectorTests : EngineFixture {

		/// <summary>
		/// Has two constructors so a test can pick one by index: in these tests index 1 fills both
		/// fields and index 0 leaves Text null.
		/// </summary>
		public class Consumer {
			public readonly string Text;
			public readonly IDependencyInjector Injector;

			public Consumer() {
			}

			public Consumer(string text, IDependencyInjector injector) {
				Text = text;
				Injector = injector;
			}
		}

		public class PrivateInjectee {
			public string Text;

			/// <summary>
			/// This is private and its parameter is keyed, so injecting a plain object has to find
			/// a non-public method and resolve the "Key" binding instead of the unkeyed string,
			/// which is also bound in that test.
			/// </summary>
			private void InjectDependencies([InjectionIdentifier("Key")] string text) {
				Text = text;
			}
		}

		private DependencyInjector injector;

		[SetUp]
		public void SetUp() {
			// Each test gets a new injector, so bindings never carry over from one test to the
			// next.
			injector = new DependencyInjector();
		}

		[Test]
		public void ConstructorParametersAreResolvedAndTheInjectorSuppliesItself() {
			injector.Bind<string>().ToInstance("text");
			// Index 1 selects the two-parameter constructor: its string comes from the binding
			// above, and its IDependencyInjector parameter receives the injector itself, as the
			// AreSame check requires.
			injector.Bind<Consumer>().ToConstructor<Consumer>(1, true);

			Consumer consumer = injector.Get<Consumer>();

			Assert.AreEqual("text", consumer.Text);
			Assert.AreSame(injector, consumer.Injector);
			// Instantiate with index 0 builds a Consumer through the other constructor, so Text
			// stays null.
			Assert.IsNull(injector.Instantiate<Consumer>(0).Text);
		}

		[Test]
		public void InjectCallsTheInjectionMethodOfEveryComponentAndOfPlainObjects() {
			injector.Bind<string>().ToInstance("injected");
			injector.Bind<int>("TestInteger").ToInstance(42);
			injector.Bind<string>("Key").ToInstance("private");
			GameObject root = new GameObject();
			UnitTestBehaviourHelper rootHelper = root.AddComponent<UnitTestBehaviourHelper>();
			GameObject child = new GameObject();
			child.transform.SetParent(root.transform);
			// The child is made inactive before its component is added, and the asserts still
			// expect it to be injected, so Inject reaches components on inactive children.
			child.SetActive(false);
			UnitTestBehaviourHelper childHelper = child.AddComponent<UnitTestBehaviourHelper>();
			PrivateInjectee plain = new PrivateInjectee();

			// Both helpers get the unkeyed string and the "TestInteger" int, while the plain
			// object gets the keyed "private" string.
			injector.Inject(root);
			injector.Inject(plain);

			Assert.AreEqual("injected", rootHelper.testString);
			Assert.AreEqual(42, rootHelper.testInteger);
			Assert.AreEqual("injected", childHelper.testString);
			Assert.AreEqual(42, childHelper.testInteger);
			Assert.AreEqual("private", plain.Text);
		}

		[Test]
		public void AggregatedInjectorsAreSearchedAfterTheOwnBindings() {
			DependencyInjector global = new DependencyInjector();
			global.Bind<string>().ToInstance("global");
			global.Bind<int>().ToInstance(7);
			// The aggregate is added before the local string binding, and the local one still
			// wins. Own bindings are searched first, and the aggregate answers only for types this
			// injector lacks, such as int here.
			injector.Aggregate(global);
			injector.Bind<string>().ToInstance("local");

			Assert.AreEqual("local", injector.Get<string>());
			Assert.AreEqual(7, injector.Get<int>());
			// With these extra arguments the lookup returns 0, the int default, and not the 7 held
			// by the aggregate.
			Assert.AreEqual(0, injector.Get<int>(null, true, false));
			Assert.IsTrue(injector.Contains<int>());
		}

		[Test]
		public void AnUnboundTypeGivesNullOrTheDefaultValue() {
			// With nothing bound, a reference type comes back null and a value type comes back as
			// its default, with no exception.
			Assert.IsNull(injector.Get<Consumer>());
			Assert.IsNull(injector.Get(typeof(string), "missing"));
			Assert.AreEqual(0, injector.Get<int>("missing"));
			Assert.IsFalse(injector.Contains<Consumer>());
		}

		[Test]
		public void RebindingAKeyReplacesItsBinding() {
			injector.Bind<string>("Key").ToInstance("first");
			// Binding the same type and key again replaces the earlier binding, so the Resolvers
			// count below is 2 (keyed and unkeyed string) and not 3.
			injector.Bind<string>("Key").ToFunc(x => "second");
			injector.Bind<string>().ToInstance("default");

			Assert.AreEqual("second", injector.Get<string>("Key"));
			Assert.AreEqual(2, new System.Collections.Generic.List<IInstanceResolver>(injector.Resolvers).Count);
			// Unbind reports true when it removed a binding. Afterwards the keyed lookup is null
			// and the unkeyed binding is untouched.
			Assert.IsTrue(injector.Unbind<string>("Key"));
			Assert.IsNull(injector.Get<string>("Key"));
			Assert.AreEqual("default", injector.Get<string>());
		}

		[Test]
		public void ASingleBindingIsResolvedOnce() {
			int singleCalls = 0;
			int perResolutionCalls = 0;
			// This binding passes no second argument, so the factory runs once and its result is
			// reused. first and second are therefore the same object, and ResolveAll does not call
			// the factory again.
			injector.Bind<Consumer>().ToFunc(x => { singleCalls++; return new Consumer(); });
			// With false the factory runs on every resolution, so perResolutionCalls reaches 2:
			// once from ResolveAll and once from the keyed Get below.
			injector.Bind<Consumer>("each").ToFunc(x => { perResolutionCalls++; return new Consumer(); }, false);

			Consumer first = injector.Get<Consumer>();
			injector.ResolveAll();
			Consumer second = injector.Get<Consumer>();
			injector.Get<Consumer>("each");

			Assert.AreSame(first, second);
			Assert.AreEqual(1, singleCalls);
			Assert.AreEqual(2, perResolutionCalls);
		}

		[Test]
		public void APlaceholderThatRebindsItsKeyGivesTheValueBoundDuringResolution() {
			// Resolving "Promised" runs this factory, which resolves "constructor". That factory
			// rebinds "Promised" to "real" while the outer resolution is still running, and the
			// Get returns "real" rather than the null this factory returns.
			injector.Bind(typeof(string), "Promised").ToFunc(x => {
				x.Get<Consumer>("constructor");
				return null;
			});
			injector.Bind<Consumer>("constructor").ToFunc(x => {
				x.Bind<string>("Promised").ToInstance("real");
				return null;
			});

			Assert.AreEqual("real", injector.Get<string>("Promised"));

			// The same pattern inside ResolveAll: the factory rebinds its own key to 5, and the
			// later Get sees 5.
			injector.Bind(typeof(int), "Number").ToFunc(x => {
				x.Bind<int>("Number").ToInstance(5);
				return null;
			});
			injector.ResolveAll();

			Assert.AreEqual(5, injector.Get<int>("Number"));
		}
	}
}
