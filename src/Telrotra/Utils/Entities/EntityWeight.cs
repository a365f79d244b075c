/*
 * EntityWeight pairs an entity with a weight. Nothing here checks that the weight is normalized.
 */
namespace Telrotra.Utils.Entities
{
	public struct EntityWeight
	{
		public IEntity entity;
		public float normalizedWeight;

		public EntityWeight(IEntity entity, float normalizedWeight)
		{
			this.entity = entity;
			this.normalizedWeight = normalizedWeight;
		}
	}

}
