namespace Telrotra.Utils.Injection {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Text;
	using UnityEngine;

	/// <summary>
	/// Keeps bindings keyed by type and identifier (null is the default binding), searches its
	/// aggregated injectors after its own bindings, and injects objects by calling their method
	/// named injectMethodName, whatever its access, with parameters resolved from the bindings.
	/// </summary>
	public class DependencyInjector : IDependencyInjector {

		// How many times one request follows a binding that rebound its own key while it was
		// resolved; a loop of bindings that keep rebinding each other stops here.
		private const int MaxRebindsFollowed = 16;

		private const BindingFlags InjectMethodFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<(Type, string), MethodInfo[]> injectMethodCache = new Dictionary<(Type, string), MethodInfo[]>();

		private readonly string injectMethodName;
		private readonly string secondInjectMethodName;
		private readonly Dictionary<(Type, string), InstanceResolver> resolvers = new Dictionary<(Type, string), InstanceResolver>();
		// The bindings in the order they were first made; rebinding a key keeps its place.
		private readonly List<InstanceResolver> bindingOrder = new List<InstanceResolver>();
		private readonly List<IDependencyInjector> aggregatedInjectors = new List<IDependencyInjector>();
		private bool searchingAggregatedInjectors;

		/// <summary>
		/// Inject calls the methods named injectMethodName on every object it is given, then, if
		/// the second name differs, the methods named secondInjectMethodName.
		/// </summary>
		public DependencyInjector(string injectMethodName = "InjectDependencies", string secondInjectMethodName = "InjectDependencies") {
			this.injectMethodName = injectMethodName;
			this.secondInjectMethodName = secondInjectMethodName;
		}

		/// <summary>
		/// Every binding of this injector, in the order it was made. Reading this never resolves
		/// anything.
		/// </summary>
		public IEnumerable<IInstanceResolver> Resolvers {
			get {
				return bindingOrder.ToArray();
			}
		}

		public IEnumerable<IDependencyInjector> AggregatedInjectors {
			get {
				return aggregatedInjectors.ToArray();
			}
		}

		public void Aggregate(IDependencyInjector injector) {
			if (injector == null || injector == this || aggregatedInjectors.Contains(injector)) {
				return;
			}
			aggregatedInjectors.Add(injector);
		}

		public void Deaggregate(IDependencyInjector injector) {
			aggregatedInjectors.Remove(injector);
		}

		public IInstanceProviderBinding<T> Bind<T>(string identifier = null) {
			return new InstanceProviderBinding<T>(this, identifier);
		}

		public IInstanceProviderBinding Bind(Type type, string identifier = null) {
			return new InstanceProviderBinding(this, type, identifier);
		}

		public bool Unbind<T>(string identifier = null) {
			return Unbind(typeof(T), identifier);
		}

		public bool Unbind(Type type, string identifier = null) {
			InstanceResolver resolver;
			if (type == null || !resolvers.TryGetValue((type, identifier), out resolver)) {
				return false;
			}
			resolvers.Remove((type, identifier));
			bindingOrder.Remove(resolver);
			return true;
		}

		public bool Contains<T>(string identifier = null, bool includeDerivedTypes = true, bool searchAggregatedInjectors = true) {
			return Contains(typeof(T), identifier, includeDerivedTypes, searchAggregatedInjectors);
		}

		public bool Contains(Type type, string identifier = null, bool includeDerivedTypes = true, bool searchAggregatedInjectors = true) {
			if (type == null) {
				return false;
			}
			if (FindResolver(type, identifier, includeDerivedTypes) != null) {
				return true;
			}
			return searchAggregatedInjectors && FindAggregatedInjector(type, identifier, includeDerivedTypes) != null;
		}

		public T Get<T>(string identifier = null, bool callHierarchy = true, bool globalFallback = true) {
			return (T)Get(typeof(T), identifier, callHierarchy, globalFallback);
		}

		/// <summary>
		/// Looks for the exact type and identifier, then (includeDerivedTypes) for a binding of a
		/// type derived from it under the same identifier, then (searchAggregatedInjectors) in each
		/// aggregated injector in the order they were aggregated. Nothing found gives null, or the
		/// default value of a value type.
		/// </summary>
		public object Get(Type type, string identifier = null, bool includeDerivedTypes = true, bool searchAggregatedInjectors = true) {
			if (type == null) {
				return null;
			}
			InstanceResolver resolver = FindResolver(type, identifier, includeDerivedTypes);
			if (resolver != null) {
				return Resolve(resolver, type) ?? DefaultValue(type);
			}
			if (searchAggregatedInjectors) {
				IDependencyInjector injector = FindAggregatedInjector(type, identifier, includeDerivedTypes);
				if (injector != null) {
					return injector.Get(type, identifier, includeDerivedTypes, true);
				}
			}
			return DefaultValue(type);
		}

		public List<T> GetAll<T>(bool includeDerivedTypes = true) {
			return GetAll(typeof(T), includeDerivedTypes).Cast<T>().ToList();
		}

		/// <summary>
		/// Resolves every own binding of the type (and of types derived from it) under any
		/// identifier, in binding order, and keeps the values that are not null. Aggregated
		/// injectors are not searched.
		/// </summary>
		public List<object> GetAll(Type type, bool includeDerivedTypes = true) {
			List<object> list = new List<object>();
			if (type == null) {
				return list;
			}
			HashSet<object> found = new HashSet<object>(ReferenceEqualityComparer.Instance);
			foreach (InstanceResolver resolver in bindingOrder.ToArray()) {
				if (resolver.Type != type && !(includeDerivedTypes && type.IsAssignableFrom(resolver.Type))) {
					continue;
				}
				// A binding replaced by an earlier resolution of this loop is skipped, and so is one
				// whose resolution asked for this list.
				if (!IsBound(resolver) || resolver.IsResolving) {
					continue;
				}
				object value = Resolve(resolver, type);
				if (!IsNull(value) && type.IsInstanceOfType(value) && found.Add(value)) {
					list.Add(value);
				}
			}
			return list;
		}

		/// <summary>
		/// Resolves every binding once. Resolving can make new bindings (a constructor binds what it
		/// promised), so passes repeat until one finds nothing left to resolve.
		/// </summary>
		public void ResolveAll() {
			HashSet<InstanceResolver> resolved = new HashSet<InstanceResolver>();
			bool resolvedAny = true;
			while (resolvedAny) {
				resolvedAny = false;
				foreach (InstanceResolver resolver in bindingOrder.ToArray()) {
					if (resolved.Contains(resolver) || !IsBound(resolver) || resolver.IsResolving) {
						continue;
					}
					resolvedAny = true;
					Resolve(resolver, resolver.Type, resolved);
				}
			}
		}

		/// <summary>
		/// Calls the injection methods of o. A GameObject stands for every component of its
		/// hierarchy, inactive ones included, so that objects spawned inactive are filled before
		/// they wake.
		/// </summary>
		public void Inject(object o) {
			if (IsNull(o)) {
				return;
			}
			GameObject gameObject = o as GameObject;
			object[] targets = gameObject != null ? gameObject.GetComponentsInChildren<Component>(true) : new object[] { o };
			CallInjectMethods(targets, injectMethodName);
			if (secondInjectMethodName != injectMethodName) {
				CallInjectMethods(targets, secondInjectMethodName);
			}
		}

		/// <summary>
		/// Inject keeps nothing about o: the injection method stores what it receives in o itself,
		/// and bindings are made only through Bind. So there is nothing to undo here, and a binding
		/// that holds o stays.
		/// </summary>
		public void Remove(object o) {
		}

		public T Instantiate<T>(int constructorIndex = 0) {
			return (T)Instantiate(typeof(T), constructorIndex);
		}

		/// <summary>
		/// Builds type with the constructor at constructorIndex in type.GetConstructors(), its
		/// parameters resolved through this injector. The new object is not injected.
		/// </summary>
		public object Instantiate(Type type, int constructorIndex = 0) {
			if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) {
				Debug.LogError("[DependencyInjector] Cannot instantiate " + TypeName(type) + ": it is abstract, an interface or an open generic type.");
				return null;
			}
			ConstructorInfo[] constructors = type.GetConstructors();
			if (constructors.Length == 0 && type.IsValueType && constructorIndex == 0) {
				return Activator.CreateInstance(type);
			}
			ConstructorInfo constructor = constructors[constructorIndex];
			return constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, ResolveParameters(constructor.GetParameters()), null);
		}

		public object InvokeMethod(MethodInfo methodInfo, object target) {
			return methodInfo.Invoke(target, BindingFlags.DoNotWrapExceptions, null, ResolveParameters(methodInfo.GetParameters()), null);
		}

		/// <summary>
		/// A new injector with the same injection method names, bindings and aggregated injectors.
		/// Later bindings on either do not reach the other; a single binding already resolved keeps
		/// its instance in both.
		/// </summary>
		public IInjectorModule Clone() {
			DependencyInjector clone = new DependencyInjector(injectMethodName, secondInjectMethodName);
			foreach (InstanceResolver resolver in bindingOrder) {
				clone.SetResolver(resolver.Copy());
			}
			foreach (IDependencyInjector injector in aggregatedInjectors) {
				clone.Aggregate(injector);
			}
			return clone;
		}

		public string Log() {
			StringBuilder builder = new StringBuilder();
			builder.Append(GetType().Name).Append(": ").Append(bindingOrder.Count).Append(" binding(s), ")
				.Append(aggregatedInjectors.Count).Append(" aggregated injector(s)").AppendLine();
			foreach (InstanceResolver resolver in bindingOrder) {
				builder.Append("  ").Append(Describe(resolver.Type, resolver.Identifier)).Append(" -> ").Append(resolver.Kind);
				if (resolver.Kind != InstanceResolver.InstanceKind) {
					builder.Append(resolver.IsSingle ? " (single)" : " (per resolution)");
				}
				builder.Append(": ").Append(resolver.WasResolved ? "resolved, " + DescribeValue(resolver.Instance) : "not resolved").AppendLine();
			}
			foreach (IDependencyInjector injector in aggregatedInjectors) {
				builder.Append("  aggregates ").Append(injector.GetType().Name).AppendLine();
			}
			return builder.ToString();
		}

		/// <summary>
		/// Drops every binding and aggregated injector, and disposes what this injector's own single
		/// bindings created (the services of a locator). Instances handed to ToInstance, values
		/// copied by Clone and the aggregated injectors belong to others and are left alone.
		/// </summary>
		public void Dispose() {
			InstanceResolver[] bindings = bindingOrder.ToArray();
			resolvers.Clear();
			bindingOrder.Clear();
			aggregatedInjectors.Clear();
			HashSet<object> disposed = new HashSet<object>(ReferenceEqualityComparer.Instance);
			foreach (InstanceResolver resolver in bindings) {
				IDisposable disposable = resolver.CreatedInstance ? resolver.Instance as IDisposable : null;
				if (disposable == null || disposable == this || IsNull(disposable) || !disposed.Add(disposable)) {
					continue;
				}
				try {
					disposable.Dispose();
				} catch (Exception exception) {
					Debug.LogException(exception);
				}
			}
		}

		internal void SetResolver(InstanceResolver resolver) {
			(Type, string) key = (resolver.Type, resolver.Identifier);
			InstanceResolver old;
			if (resolvers.TryGetValue(key, out old)) {
				bindingOrder[bindingOrder.IndexOf(old)] = resolver;
			} else {
				bindingOrder.Add(resolver);
			}
			resolvers[key] = resolver;
		}

		private static string Describe(Type type, string identifier) {
			return identifier == null ? TypeName(type) : TypeName(type) + " \"" + identifier + "\"";
		}

		private InstanceResolver FindResolver(Type type, string identifier, bool includeDerivedTypes) {
			InstanceResolver resolver;
			if (resolvers.TryGetValue((type, identifier), out resolver)) {
				return resolver;
			}
			if (includeDerivedTypes) {
				// When several derived types are bound under the identifier, the earliest binding
				// answers.
				foreach (InstanceResolver candidate in bindingOrder) {
					if (candidate.Identifier == identifier && type.IsAssignableFrom(candidate.Type)) {
						return candidate;
					}
				}
			}
			return null;
		}

		private IDependencyInjector FindAggregatedInjector(Type type, string identifier, bool includeDerivedTypes) {
			// An injector met again through its own aggregated injectors answers nothing the second
			// time, so aggregation cycles end.
			if (searchingAggregatedInjectors) {
				return null;
			}
			searchingAggregatedInjectors = true;
			try {
				foreach (IDependencyInjector injector in aggregatedInjectors.ToArray()) {
					if (injector.Contains(type, identifier, includeDerivedTypes, true)) {
						return injector;
					}
				}
			} finally {
				searchingAggregatedInjectors = false;
			}
			return null;
		}

		private bool IsBound(InstanceResolver resolver) {
			InstanceResolver current;
			return resolvers.TryGetValue((resolver.Type, resolver.Identifier), out current) && current == resolver;
		}

		/// <summary>
		/// A binding may rebind its own key while it is resolved: a placeholder runs work that binds
		/// the real value and returns null. The value bound then is the answer, not the one the
		/// placeholder returned.
		/// </summary>
		private object Resolve(InstanceResolver resolver, Type requestedType, HashSet<InstanceResolver> resolved = null) {
			object value = null;
			for (int i = 0; i <= MaxRebindsFollowed; i++) {
				if (resolver.IsResolving) {
					Debug.LogWarning("[DependencyInjector] " + Describe(resolver.Type, resolver.Identifier) + " was requested while it was being resolved; the request for " + TypeName(requestedType) + " gets " + (requestedType.IsValueType ? "the default value." : "null."));
					return null;
				}
				value = resolver.Resolve(this);
				if (resolved != null) {
					resolved.Add(resolver);
				}
				InstanceResolver current;
				if (!resolvers.TryGetValue((resolver.Type, resolver.Identifier), out current) || current == resolver) {
					break;
				}
				resolver = current;
			}
			return value;
		}

		private object[] ResolveParameters(ParameterInfo[] parameters) {
			object[] arguments = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++) {
				arguments[i] = ResolveParameter(parameters[i]);
			}
			return arguments;
		}

		private object ResolveParameter(ParameterInfo parameter) {
			Type type = parameter.ParameterType.IsByRef ? parameter.ParameterType.GetElementType() : parameter.ParameterType;
			InjectionIdentifierAttribute attribute = parameter.GetCustomAttribute<InjectionIdentifierAttribute>();
			string identifier = attribute != null ? attribute.Identifier : null;
			// The injector filling the parameters hands over itself.
			if (identifier == null && type == typeof(IDependencyInjector)) {
				return this;
			}
			if (parameter.HasDefaultValue && !Contains(type, identifier)) {
				return parameter.DefaultValue ?? DefaultValue(type);
			}
			return Get(type, identifier);
		}

		private void CallInjectMethods(object[] targets, string methodName) {
			if (string.IsNullOrEmpty(methodName)) {
				return;
			}
			foreach (object target in targets) {
				// An earlier injection may have destroyed a component of the same hierarchy.
				if (IsNull(target)) {
					continue;
				}
				foreach (MethodInfo method in GetInjectMethods(target.GetType(), methodName)) {
					method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, ResolveParameters(method.GetParameters()), null);
				}
			}
		}

		/// <summary>
		/// The instance methods with that name declared along the type's base classes, base first.
		/// An override is left out: calling the method it overrides reaches it. A method that hides
		/// one of a base class is called as well as the hidden one.
		/// </summary>
		private static MethodInfo[] GetInjectMethods(Type type, string methodName) {
			lock (injectMethodCache) {
				MethodInfo[] methods;
				if (injectMethodCache.TryGetValue((type, methodName), out methods)) {
					return methods;
				}
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type current = type; current != null; current = current.BaseType) {
					List<MethodInfo> declared = new List<MethodInfo>();
					foreach (MethodInfo method in current.GetMethods(InjectMethodFlags)) {
						if (method.Name == methodName && !method.IsGenericMethodDefinition && method.GetBaseDefinition().DeclaringType == method.DeclaringType) {
							declared.Add(method);
						}
					}
					list.InsertRange(0, declared);
				}
				methods = list.ToArray();
				injectMethodCache[(type, methodName)] = methods;
				return methods;
			}
		}

		private static object DefaultValue(Type type) {
			if (type.IsValueType && !type.ContainsGenericParameters && Nullable.GetUnderlyingType(type) == null) {
				return Activator.CreateInstance(type);
			}
			return null;
		}

		/// <summary>
		/// Null, or a Unity object that has been destroyed.
		/// </summary>
		internal static bool IsNull(object o) {
			if (o == null) {
				return true;
			}
			UnityEngine.Object unityObject = o as UnityEngine.Object;
			return unityObject is not null && unityObject == null;
		}

		private static string DescribeValue(object value) {
			if (value == null) {
				return "null";
			}
			if (IsNull(value)) {
				return "destroyed " + TypeName(value.GetType());
			}
			return value.ToString();
		}

		private static string TypeName(Type type) {
			if (!type.IsGenericType) {
				return type.Name;
			}
			string name = type.Name;
			int tick = name.IndexOf('`');
			if (tick >= 0) {
				name = name.Substring(0, tick);
			}
			return name + "<" + string.Join(", ", type.GetGenericArguments().Select(TypeName)) + ">";
		}
	}
}
