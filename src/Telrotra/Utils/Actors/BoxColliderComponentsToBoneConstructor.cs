/*
 * Bone-targeted plural variant: the collection from ComponentsToBoneConstructor's AddComponents
 * goes, with the serialized BoxCollider properties, to PropertyApplier in one call.
 */
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
	public class BoxColliderComponentsToBoneConstructor : ComponentsToBoneConstructor<BoxCollider>
	{
		[SerializeField]
		private BoxColliderComponentConstructorInternal.Properties properties;

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			var components = AddComponents(dependencyInjector);
			BoxColliderComponentConstructorInternal.PropertyApplier.SetProperties(components, properties);
		}
	}
}
