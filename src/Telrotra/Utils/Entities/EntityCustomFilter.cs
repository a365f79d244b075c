/*
 * EntityCustomFilter wraps a source filter and keeps entities for which the supplied predicate
 * returns true.
 */
using System;

namespace Telrotra.Utils.Entities
{
	public class EntityCustomFilter : EntityFilterBase
	{
		Func<IEntity,bool> function;

		public EntityCustomFilter(IEntityFilter source, Func<IEntity,bool> function) : base(source)
		{
			this.function = function;
		}

		protected override bool Evaluate(IEntity entity) {
			return function(entity);
		}
	}
}
