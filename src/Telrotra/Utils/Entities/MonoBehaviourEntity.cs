using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.Entities
{
	/// <summary>
	/// An entity that is a component in the scene, positioned where its GameObject is. It joins the
	/// EntityDatabase with its tags when a subclass calls InitializeEntity, and leaves it when it
	/// is disposed or destroyed.
	/// </summary>
	public abstract class MonoBehaviourEntity : MonoBehaviour, IEntity, IPositioned, IDisposable
	{
		public event Action<IDecorator> DecoratorAddedEvent = d => { };
		public event Action<IDecorator> DecoratorRemovedEvent = d => { };

		private readonly List<string> tags = new List<string>();
		private readonly List<IDecorator> decorators = new List<IDecorator>();
		private EntityDatabase database;

		public Vector3 Position
		{
			get { return transform.position; }
		}

		public string DisplayName
		{
			get { return gameObject.name; }
		}

		protected virtual void Awake()
		{
		}

		protected virtual void OnDestroy()
		{
			Dispose();
		}

		/// <summary>
		/// Gives the entity its tags, then adds it to the database, so the filters judge it with
		/// its tags. Initializing again moves it to the new database with the new tags.
		/// </summary>
		public void InitializeEntity(EntityDatabase database, string[] tags)
		{
			if (this.database != null)
			{
				this.database.RemoveEntity(this);
			}
			this.tags.Clear();
			if (tags != null)
			{
				foreach (string tag in tags)
				{
					AddTag(tag);
				}
			}
			this.database = database;
			if (database != null)
			{
				database.AddEntity(this);
			}
		}

		/// <summary>
		/// Leaves the database; the entity stays in the scene.
		/// </summary>
		public virtual void Dispose()
		{
			if (database != null)
			{
				database.RemoveEntity(this);
				database = null;
			}
		}

		public void AddTag(string tag)
		{
			if (!string.IsNullOrEmpty(tag) && !tags.Contains(tag))
			{
				tags.Add(tag);
			}
		}

		public void RemoveTag(string tag)
		{
			tags.Remove(tag);
		}

		public bool HasTag(string tag)
		{
			return tags.Contains(tag);
		}

		public bool HasAllTags(List<string> tags)
		{
			foreach (string tag in tags)
			{
				if (!this.tags.Contains(tag))
				{
					return false;
				}
			}
			return true;
		}

		public bool HasAnyTag(List<string> tags)
		{
			foreach (string tag in tags)
			{
				if (this.tags.Contains(tag))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A tag belongs to a context when it is the context tag itself or starts with it and an
		/// underscore: "TURTLE_PIZZA_PARTY" belongs to "TURTLE".
		/// </summary>
		public bool HasContext(params string[] contextTags)
		{
			foreach (string context in contextTags)
			{
				foreach (string tag in tags)
				{
					if (tag == context || tag.StartsWith(context + "_", StringComparison.Ordinal))
					{
						return true;
					}
				}
			}
			return false;
		}

		public List<string> GetTags()
		{
			return new List<string>(tags);
		}

		public void AddDecorator(IDecorator decorator)
		{
			if (decorator == null || decorators.Contains(decorator))
			{
				return;
			}
			decorators.Add(decorator);
			DecoratorAddedEvent(decorator);
		}

		public void RemoveDecorator(IDecorator decorator)
		{
			if (decorators.Remove(decorator))
			{
				DecoratorRemovedEvent(decorator);
			}
		}

		public List<T> GetDecoratorsOfType<T>()
		{
			var found = new List<T>();
			foreach (IDecorator decorator in decorators)
			{
				if (decorator is T)
				{
					found.Add((T)decorator);
				}
			}
			return found;
		}

		public bool HasDecoratorOfType<T>()
		{
			foreach (IDecorator decorator in decorators)
			{
				if (decorator is T)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The entity is its own view.
		/// </summary>
		public Type GetViewType()
		{
			return GetType();
		}
	}
}
