/*
 * Builds the InputService by creating, through the dependency injector, every concrete type that
 * implements IInputModule. It then hands those modules and the locator's ICallbackService to the
 * service.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Reflection;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.InputHandling
{
	public class InputServiceFactory : IServiceFactory<InputService>
	{
		private readonly IDependencyInjector dependencyInjector;

		public InputServiceFactory(IDependencyInjector dependencyInjector)
		{
			this.dependencyInjector = dependencyInjector;
		}

		public InputService Construct(IDependencyInjector serviceLocator)
		{
			// Interfaces and abstract types are skipped because they cannot be instantiated. The
			// order of the resulting list sets the priority for automatic activation.
			var modules = Reflect.AllTypesFrom<IInputModule>();
			List<IInputModule> inputModules = new List<IInputModule>();
			foreach (Type module in modules)
			{
				if (!module.IsInterface && !module.IsAbstract)
				{
					var m = (IInputModule) dependencyInjector.Instantiate(module);
					inputModules.Add(m);
				}
			}

			// The modules come from the injector given to the constructor, while the callback
			// service comes from the serviceLocator argument.
			return new InputService(inputModules, serviceLocator.Get<ICallbackService>());
		}
	}
}
