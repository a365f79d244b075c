/*
 * Typed front for an InstanceProviderBinding of typeof(T), so each call takes the untyped path to
 * SetResolver.
 */
namespace Telrotra.Utils.Injection {
	using System;

	internal class InstanceProviderBinding<T> : IInstanceProviderBinding<T> {

		private readonly InstanceProviderBinding binding;

		public InstanceProviderBinding(DependencyInjector injector, string identifier) {
			binding = new InstanceProviderBinding(injector, typeof(T), identifier);
		}

		public void ToInstance(T instance) {
			binding.ToInstance(instance);
		}

		public void ToFunc(Func<IDependencyInjector, T> func, bool isSingle = true) {
			// func is wrapped to return object, boxing a value-type T.
			binding.ToFunc(injector => func(injector), isSingle);
		}

		public void ToConstructor<TImplementation>(int constructorIndex = 0, bool isSingle = true) where TImplementation : T {
			// The constraint keeps the built type assignable to T.
			binding.ToConstructor(typeof(TImplementation), constructorIndex, isSingle);
		}
	}
}
