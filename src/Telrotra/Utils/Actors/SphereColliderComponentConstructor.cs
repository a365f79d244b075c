/*
 * Four constructors that add SphereCollider components, one or many, directly or on bones, through
 * their generic bases. Each then applies its own serialized Properties through
 * SphereColliderComponentConstructorInternal.PropertyApplier. The single or list overload of
 * SetProperties is used to match what the base method returns, so every collider a constructor
 * adds gets the same radius and other settings from that one Properties value.
 */
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
	public class SphereColliderComponentConstructor : ComponentConstructor<SphereCollider>
	{
		[SerializeField]
		private SphereColliderComponentConstructorInternal.Properties properties;

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			// The collider is added, injected and bound by the base before its properties are set.
			SphereColliderComponentConstructorInternal.PropertyApplier.SetProperties(AddComponent(dependencyInjector), properties);
		}
	}

	public class SphereColliderComponentsConstructor : ComponentsConstructor<SphereCollider>
	{
		[SerializeField]
		private SphereColliderComponentConstructorInternal.Properties properties;

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			var components = AddComponents(dependencyInjector);
			SphereColliderComponentConstructorInternal.PropertyApplier.SetProperties(components, properties);
		}
	}
}
namespace Telrotra.Utils.Actors
{
	public class SphereColliderComponentToBoneConstructor : ComponentToBoneConstructor<SphereCollider>
	{
		[SerializeField]
		private SphereColliderComponentConstructorInternal.Properties properties;

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			var collider = AddComponent(dependencyInjector);
			SphereColliderComponentConstructorInternal.PropertyApplier.SetProperties(collider, properties);
		}
	}

	public class SphereColliderComponentsToBoneConstructor : ComponentsToBoneConstructor<SphereCollider>
	{
		[SerializeField]
		private SphereColliderComponentConstructorInternal.Properties properties;

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			// One collider is added per configured bone entry, and the list overload applies the
			// same properties to each.
			var colliders = AddComponents(dependencyInjector);
			SphereColliderComponentConstructorInternal.PropertyApplier.SetProperties(colliders, properties);
		}
	}
}
