using System;
using System.Collections;
using System.Collections.Generic;

namespace Telrotra.Utils.Entities
{
	/// <summary>
	/// A filter over a source filter: it holds the source's entities that Evaluate accepts, in the
	/// order they came in. An entity is evaluated once, as it enters the source, and leaves when it
	/// leaves the source. Disposing it stops it following the source.
	/// </summary>
	public abstract class EntityFilterBase : IEntityFilter
	{
		public event Action<IEntity> EntityAddedEvent = e => { };
		public event Action<IEntity> EntityRemovedEvent = e => { };

		private IEntityFilter source;
		private readonly List<IEntity> entities = new List<IEntity>();
		private bool initialized;

		public int Count
		{
			get
			{
				Initialize();
				return entities.Count;
			}
		}

		protected EntityFilterBase(IEntityFilter source)
		{
			this.source = source;
			source.EntityAddedEvent += OnSourceEntityAdded;
			source.EntityRemovedEvent += OnSourceEntityRemoved;
		}

		public void Dispose()
		{
			if (source == null)
			{
				return;
			}
			source.EntityAddedEvent -= OnSourceEntityAdded;
			source.EntityRemovedEvent -= OnSourceEntityRemoved;
			source = null;
			entities.Clear();
		}

		public IEnumerator<IEntity> GetEnumerator()
		{
			Initialize();
			return new List<IEntity>(entities).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		protected abstract bool Evaluate(IEntity entity);

		/// <summary>
		/// The entities already in the source are taken on first use rather than in the
		/// constructor, because Evaluate may read fields a subclass constructor has yet to set.
		/// An entity just coming in is left to the caller, so that it is announced.
		/// </summary>
		private void Initialize(IEntity arriving = null)
		{
			if (initialized || source == null)
			{
				return;
			}
			initialized = true;
			foreach (IEntity entity in source)
			{
				if (entity != arriving && !entities.Contains(entity) && Evaluate(entity))
				{
					entities.Add(entity);
				}
			}
		}

		private void OnSourceEntityAdded(IEntity entity)
		{
			Initialize(entity);
			if (entities.Contains(entity) || !Evaluate(entity))
			{
				return;
			}
			entities.Add(entity);
			EntityAddedEvent(entity);
		}

		private void OnSourceEntityRemoved(IEntity entity)
		{
			Initialize();
			if (entities.Remove(entity))
			{
				EntityRemovedEvent(entity);
			}
		}
	}
}
