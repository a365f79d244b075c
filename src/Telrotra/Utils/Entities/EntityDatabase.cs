using System;
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Entities
{
	/// <summary>
	/// Every entity that is alive, in the order they were added: the source of all entity
	/// filters. Entities add themselves as they are initialised and remove themselves as they go.
	/// </summary>
	public class EntityDatabase : IEntityFilter, IService
	{
		public event Action<IEntity> EntityAddedEvent = e => { };
		public event Action<IEntity> EntityRemovedEvent = e => { };

		private readonly List<IEntity> entities = new List<IEntity>();

		public int Count
		{
			get { return entities.Count; }
		}

		public void AddEntity(IEntity entity)
		{
			entities.Add(entity);
			EntityAddedEvent(entity);
		}

		public void RemoveEntity(IEntity entity)
		{
			if (entities.Remove(entity))
			{
				EntityRemovedEvent(entity);
			}
		}

		/// <summary>
		/// Removes every entity, each with its event.
		/// </summary>
		public void Dispose()
		{
			foreach (IEntity entity in entities.ToArray())
			{
				RemoveEntity(entity);
			}
		}

		public IEnumerator<IEntity> GetEnumerator()
		{
			return new List<IEntity>(entities).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
