using System.Collections.Generic;

namespace Telrotra.Utils.Entities
{
	/// <summary>
	/// Holds the entities of its source that carry every one of the tags.
	/// </summary>
	public class EntityAllTagFilter : EntityFilterBase
	{
		private readonly List<string> tags;

		public EntityAllTagFilter(IEntityFilter source, params string[] tags) : base(source)
		{
			this.tags = new List<string>(tags);
		}

		protected override bool Evaluate(IEntity entity)
		{
			return entity.HasAllTags(tags);
		}
	}
}
