namespace Telrotra.Utils.Injection {
	using System;

	internal class InstanceProviderBinding : IInstanceProviderBinding {

		private readonly DependencyInjector injector;
		private readonly Type type;
		private readonly string identifier;

		public InstanceProviderBinding(DependencyInjector injector, Type type, string identifier) {
			this.injector = injector;
			this.type = type;
			this.identifier = identifier;
		}

		public void ToInstance(object instance) {
			if (instance != null && !type.IsInstanceOfType(instance)) {
				throw new ArgumentException("Cannot bind " + DependencyInjector.Describe(type, identifier) + " to an instance of " + instance.GetType().FullName + ".", nameof(instance));
			}
			injector.SetResolver(new InstanceResolver(type, identifier, instance));
		}

		public void ToFunc(Func<IDependencyInjector, object> func, bool isSingle = true) {
			if (func == null) {
				throw new ArgumentNullException(nameof(func));
			}
			injector.SetResolver(new InstanceResolver(type, identifier, func, isSingle, InstanceResolver.FuncKind));
		}

		public void ToConstructor(Type type, int constructorIndex = 0, bool isSingle = true) {
			if (type == null) {
				throw new ArgumentNullException(nameof(type));
			}
			if (!this.type.IsAssignableFrom(type)) {
				throw new ArgumentException("Cannot bind " + DependencyInjector.Describe(this.type, identifier) + " to a constructor of " + type.FullName + ".", nameof(type));
			}
			injector.SetResolver(new InstanceResolver(this.type, identifier, resolver => resolver.Instantiate(type, constructorIndex), isSingle, InstanceResolver.ConstructorKind));
		}
	}
}
