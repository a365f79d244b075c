using System;
using System.Collections.Generic;

namespace Telrotra.Utils.Entities
{
	/// <summary>
	/// A live set of entities: it holds the entities that pass it now and raises an event as one
	/// comes in or goes. Filters chain: each takes its entities from a source filter, the
	/// EntityDatabase being the first.
	/// </summary>
	public interface IEntityFilter : IEnumerable<IEntity>, IDisposable
	{
		event Action<IEntity> EntityAddedEvent;
		event Action<IEntity> EntityRemovedEvent;

		int Count { get; }
	}
}
