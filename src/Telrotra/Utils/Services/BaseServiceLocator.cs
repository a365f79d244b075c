/*
 * Service locator that wraps a DependencyInjector, forwards each IDependencyInjector member to it,
 * and adds bindings for services discovered by reflection. At construction, BindFactories first
 * binds each type produced by a concrete IServiceFactory<T> implementation to a func that builds
 * the factory and calls its Construct method. It then binds the remaining non-generic IService
 * types: interfaces and abstract types go to concrete implementations, ScriptableObject types go
 * to a Resources asset, and other classes go to their first constructor. Generic service types are
 * bound lazily in Get instead.
 */
namespace Telrotra.Utils.Services {
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Reflection;
	using UnityEngine;
	using Telrotra.Utils.Injection;
	using Telrotra.Utils.Services.Internal;
	using Telrotra.Utils.Reflection;

	public class BaseServiceLocator : IDependencyInjector {

		/// <summary>
		/// Every binding and resolved instance lives in this one injector, whether it comes from
		/// reflection or from a forwarded member.
		/// </summary>
		private DependencyInjector dependencyInjector;

		public BaseServiceLocator() {
			dependencyInjector = new DependencyInjector("InjectDependencies", "InjectDependencies");
			// Runs after the injector is created because it binds straight into it.
			BindFactories();
		}

		/// <summary>
		/// Builds a new list on each read by scanning the resolvers; bindings that were never
		/// requested are absent, because only resolved resolvers of IService types are included.
		/// </summary>
		public List<KeyValuePair<Type, IService>> InstantiatedServices {
			get {
				List<KeyValuePair<Type, IService>> list = new List<KeyValuePair<Type, IService>>();
				foreach (IInstanceResolver resolver in dependencyInjector.Resolvers) {
					if (resolver.WasResolved && typeof(IService).IsAssignableFrom(resolver.Type)) {
						list.Add(new KeyValuePair<Type, IService>(resolver.Type, (IService)resolver.Instance));
					}
				}
				return list;
			}
		}

		#region IDependencyInjector Members

		public IEnumerable<IDependencyInjector> AggregatedInjectors {
			get {
				return dependencyInjector.AggregatedInjectors;
			}
		}

		public void Aggregate(IDependencyInjector injector) {
			dependencyInjector.Aggregate(injector);
		}

		public IInstanceProviderBinding<T> Bind<T>(string identifier = null) {
			return dependencyInjector.Bind<T>(identifier);
		}

		public IInstanceProviderBinding Bind(Type type, string identifier = null) {
			return dependencyInjector.Bind(type, identifier);
		}

		public IInjectorModule Clone() {
			return dependencyInjector.Clone();
		}

		public bool Contains<T>(string identifier = null, bool includeDerivedTypes = true, bool searchAggregatedInjectors = true) {
			return dependencyInjector.Contains<T>(identifier, includeDerivedTypes, searchAggregatedInjectors);
		}

		public bool Contains(Type type, string identifier = null, bool includeDerivedTypes = true, bool searchAggregatedInjectors = true) {
			return dependencyInjector.Contains(type, identifier, includeDerivedTypes, searchAggregatedInjectors);
		}

		public void Deaggregate(IDependencyInjector injector) {
			dependencyInjector.Deaggregate(injector);
		}

		public virtual void Dispose() {
			dependencyInjector.Dispose();
		}

		/// <summary>
		/// Goes through the virtual Get(Type), so the typed overload also gets the lazy binding of
		/// generic services.
		/// </summary>
		public virtual T Get<T>(string identifier = null, bool includeDerivedTypes = true, bool searchAggregatedInjectors = true) {
			return (T)Get(typeof(T), identifier, includeDerivedTypes, searchAggregatedInjectors);
		}

		public virtual object Get(Type type, string identifier = null, bool includeDerivedTypes = true, bool searchAggregatedInjectors = true) {
			// BindFactories skips generic service types, so a generic service type is bound
			// to its own first constructor the first time it is requested.
			if (typeof(IService).IsAssignableFrom(type) && type.IsGenericType && !Contains(type, identifier, includeDerivedTypes, searchAggregatedInjectors)) {
				dependencyInjector.Bind(type).ToConstructor(type, constructorIndex: 0, isSingle: true);
			}
			return dependencyInjector.Get(type, identifier, includeDerivedTypes, searchAggregatedInjectors);
		}

		public virtual List<T> GetAll<T>(bool includeDerivedTypes = true) {
			return dependencyInjector.GetAll<T>(includeDerivedTypes);
		}

		public virtual List<object> GetAll(Type type, bool includeDerivedTypes = true) {
			return dependencyInjector.GetAll(type, includeDerivedTypes);
		}

		public void Inject(object o) {
			dependencyInjector.Inject(o);
		}

		public T Instantiate<T>(int constructorIndex = 0) {
			return dependencyInjector.Instantiate<T>(constructorIndex);
		}

		public object Instantiate(Type type, int constructorIndex = 0) {
			return dependencyInjector.Instantiate(type, constructorIndex);
		}

		public object InvokeMethod(MethodInfo methodInfo, object target) {
			return dependencyInjector.InvokeMethod(methodInfo, target);
		}

		public string Log() {
			return dependencyInjector.Log();
		}

		public void Remove(object o) {
			dependencyInjector.Remove(o);
		}

		public void ResolveAll() {
			dependencyInjector.ResolveAll();
		}

		/// <summary>
		/// Routes through the virtual Unbind(Type), so overriding that one method covers both
		/// overloads.
		/// </summary>
		public virtual bool Unbind<T>(string identifier = null) {
			return Unbind(typeof(T), identifier);
		}

		public virtual bool Unbind(Type type, string identifier = null) {
			return dependencyInjector.Unbind(type, identifier);
		}

		#endregion

		protected void BindFactories() {
			IEnumerable<Type> factories = new List<Type>(Reflect.AllTypesFrom(typeof(IServiceFactory)));
			// Collects the types already bound to a factory, so the second pass does not rebind
			// them to a constructor.
			List<Type> list = new List<Type>();
			foreach (Type factoryType in factories) {
				if (!factoryType.IsInterface) {
					Type factoryOf = null;
					// The first IServiceFactory<T> interface found supplies T, the type this
					// factory produces.
					foreach (Type interfaceType in factoryType.GetInterfaces()) {
						if (interfaceType.IsGenericType && typeof(IServiceFactory<>) == interfaceType.GetGenericTypeDefinition()) {
							factoryOf = interfaceType.GetGenericArguments()[0];
							break;
						}
					}
					// Once a type is bound, a later factory for the same T is skipped, and the
					// first binding stays.
					if (!dependencyInjector.Contains(factoryOf)) {
						list.Add(factoryOf);
						// Each call of this func creates the factory through the injector, so the
						// factory's own dependencies are supplied, and then lets the factory
						// construct the service.
						dependencyInjector.Bind(factoryOf).ToFunc((injector) => {
							var factory = (IServiceFactory)injector.Instantiate(factoryType);
							return ConstructFromFactory(factory, injector);
						}, true);
					}
				}
			}
			IEnumerable<Type> serviceTypes = Reflect.AllTypesFrom(typeof(IService));
			foreach (Type serviceType in serviceTypes) {
				if (!list.Contains(serviceType) && !serviceType.IsGenericType) {
					// An interface or abstract service gets one Bind call per concrete type
					// assignable to it, made in enumeration order.
					if (serviceType.IsInterface || serviceType.IsAbstract) {
						foreach (Type otherServiceType in serviceTypes) {
							if (!otherServiceType.IsInterface && !otherServiceType.IsAbstract && serviceType.IsAssignableFrom(otherServiceType)) {
								// Resolves through the concrete type's own binding rather than
								// constructing it here.
								dependencyInjector.Bind(serviceType).ToFunc((injector) => injector.Get(otherServiceType), true);
							}
						}
					} else {
						// ScriptableObject services are not constructed; they are loaded from a
						// Resources asset named after the type.
						if (typeof(ScriptableObject).IsAssignableFrom(serviceType)) {
							dependencyInjector.Bind(serviceType).ToFunc(injector => ConstructFromScriptableObject(injector, serviceType), true);
						} else {
							dependencyInjector.Bind(serviceType).ToConstructor(serviceType, constructorIndex: 0, isSingle: true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Looks up Construct by name because the non-generic IServiceFactory offers no typed call;
		/// InvokeMethod performs the call with the factory as its target.
		/// </summary>
		protected virtual IService ConstructFromFactory(IServiceFactory factory, IDependencyInjector injector) {
			MethodInfo constructMethod = factory.GetType().GetMethod("Construct");
			return (IService)injector.InvokeMethod(constructMethod, factory);
		}

		/// <summary>
		/// The Resources path is the type's simple name; a found asset has its dependencies
		/// injected before it is returned, and a missing asset yields null.
		/// </summary>
		private IService ConstructFromScriptableObject(IDependencyInjector injector, Type type) {
			var serviceInScriptableObject = Resources.Load(type.Name, type) as IService;
			if (serviceInScriptableObject != null) {
				injector.Inject(serviceInScriptableObject);
				return serviceInScriptableObject;
			} else {
				return null;
			}
		}
	}
}
