/*
 * Wraps each To call in an InstanceResolver for the fixed type and identifier and passes it to the
 * injector's SetResolver; ToInstance stores a ready instance, the others a provider.
 */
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
			injector.SetResolver(new InstanceResolver(type, identifier, instance));
		}

		public void ToFunc(Func<IDependencyInjector, object> func, bool isSingle = true) {
			injector.SetResolver(new InstanceResolver(type, identifier, func, isSingle, InstanceResolver.FuncKind));
		}

		public void ToConstructor(Type type, int constructorIndex = 0, bool isSingle = true) {
			// this.type is the bound key; the parameter type is the class the provider builds
			// through the injector it is given.
			injector.SetResolver(new InstanceResolver(this.type, identifier, resolver => resolver.Instantiate(type, constructorIndex), isSingle, InstanceResolver.ConstructorKind));
		}
	}
}
