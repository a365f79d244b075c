using System.Collections.Generic;

namespace Telrotra.Utils.Entities
{
	/// <summary>
	/// Holds the entities of its source that carry at least one of the tags.
	/// </summary>
	public class EntityAnyTagFilter : EntityFilterBase
	{
		private readonly List<string> tags;

		public EntityAnyTagFilter(IEntityFilter source, params string[] tags) : this(source, new List<string>(tags))
		{
		}

		public EntityAnyTagFilter(IEntityFilter source, List<string> tags) : base(source)
		{
			this.tags = new List<string>(tags);
		}

		protected override bool Evaluate(IEntity entity)
		{
			return entity.HasAnyTag(tags);
		}
	}
}
