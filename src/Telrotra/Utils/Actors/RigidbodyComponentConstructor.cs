/*
 * Four constructors that add Rigidbody components through ComponentConstructor,
 * ComponentsConstructor and their to-bone variants. After adding the bodies, each applies its own
 * serialized Properties through RigidbodyComponentConstructorInternal.PropertyApplier.
 * SetProperties is called with a single body or with the list that AddComponents returns.
 */
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
	public class RigidbodyComponentConstructor : ComponentConstructor<Rigidbody>
	{
		[SerializeField]
		private RigidbodyComponentConstructorInternal.Properties properties;

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			var rigidbody = AddComponent(dependencyInjector);
			RigidbodyComponentConstructorInternal.PropertyApplier.SetProperties(rigidbody, properties);
		}
	}

	public class RigidbodyComponentsConstructor : ComponentsConstructor<Rigidbody>
	{
		[SerializeField]
		private RigidbodyComponentConstructorInternal.Properties properties;

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			var rigidbodies = AddComponents(dependencyInjector);
			// The list overload receives every body that was added, so all of them share the same
			// settings.
			RigidbodyComponentConstructorInternal.PropertyApplier.SetProperties(rigidbodies, properties);
		}
	}

	public class RigidbodyComponentToBoneConstructor : ComponentToBoneConstructor<Rigidbody>
	{
		[SerializeField]
		private RigidbodyComponentConstructorInternal.Properties properties;

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			var rigidbody = AddComponent(dependencyInjector);
			RigidbodyComponentConstructorInternal.PropertyApplier.SetProperties(rigidbody, properties);
		}
	}

	public class RigidbodyComponentsToBoneConstructor : ComponentsToBoneConstructor<Rigidbody>
	{
		[SerializeField]
		private RigidbodyComponentConstructorInternal.Properties properties;

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			// The to-bone AddComponents adds one body per configured bone entry. It injects each
			// body and binds it under its identifier before the properties are applied here.
			var rigidbodies = AddComponents(dependencyInjector);
			RigidbodyComponentConstructorInternal.PropertyApplier.SetProperties(rigidbodies, properties);
		}
	}
}
