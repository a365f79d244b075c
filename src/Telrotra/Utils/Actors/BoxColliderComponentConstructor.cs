/*
 * Adds one BoxCollider through the inherited AddComponent, which also binds it, then applies the
 * serialized properties with BoxColliderComponentConstructorInternal.PropertyApplier.
 */
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
	public class BoxColliderComponentConstructor : ComponentConstructor<BoxCollider>
	{
		[SerializeField]
		private BoxColliderComponentConstructorInternal.Properties properties;

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			var component = AddComponent(dependencyInjector);
			BoxColliderComponentConstructorInternal.PropertyApplier.SetProperties(component, properties);
		}
	}
}
