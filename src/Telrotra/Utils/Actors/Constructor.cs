/*
 * Base for binding providers: ProvideBindings simply runs Construct, which subclasses override,
 * and Bindings is null unless a subclass declares some.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Injection;

namespace Telrotra.Utils.Actors
{
	[Serializable]
	public abstract class Constructor : IBindingProvider
	{
		public virtual List<KeyValuePair<Type, string>> Bindings
		{
			get { return null; }
		}

		public void ProvideBindings(IDependencyInjector injector)
		{
			Construct(injector);
		}
		
		protected virtual void Construct(IDependencyInjector dependencyInjector) { }
	}
}
