/*
 * Adds a component of type T to an actor's hierarchy during construction and binds it in the
 * dependency injector under the configured identifier. The target object is found by taking the
 * root or graphic GameObject from the injector and walking the slash-separated parent path beneath
 * it.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Serialization;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
	public abstract class ComponentConstructor<T> :
		Constructor
		where T : Component
	{
		public enum Relative
		{
			Root,
			Graphic
		}

		[SerializeField]
		public Relative RelativeTo;

		[SerializeField]
		protected string parent;

		[SerializeField]
		[ConstantTag(typeof(string), typeof(ActorInjectorIdentifierConstants))]
		protected string identifier;

		/// <summary>
		/// Declares the single binding this constructor supplies, T under identifier, which matches
		/// what AddComponent binds later.
		/// </summary>
		public override List<KeyValuePair<Type, string>> Bindings
		{
			get
			{
				return new List<KeyValuePair<Type, string>>
				{
					new KeyValuePair<Type, string>(typeof(T), identifier)
				};
			}
		}

		public string Identifier => identifier;

		public void InjectDependencies(HierarchySetupProcess hierarchySetupProcess)
		{
		}

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			AddComponent(dependencyInjector);
		}

		/// <summary>
		/// The component is injected before it is bound. type must be assignable to T, or the cast
		/// throws InvalidCastException after the component has already been added.
		/// </summary>
		protected Component AddComponent(Type type, IDependencyInjector dependencyInjector)
		{
			var component = FindParent(dependencyInjector).gameObject.AddComponent(type);
			dependencyInjector.Inject(component);

			dependencyInjector.Bind<T>(identifier).ToInstance((T)component);
			return component;
		}

		protected T AddComponent(IDependencyInjector dependencyInjector)
		{
			return (T)AddComponent(typeof(T), dependencyInjector);
		}

		protected Transform FindParent(IDependencyInjector dependencyInjector)
		{
			GameObject parentRoot;
			switch (RelativeTo)
			{
				case Relative.Root:
					parentRoot = dependencyInjector.Get<GameObject>("ROOT_GAMEOBJECT");
					break;
				case Relative.Graphic:
					parentRoot = dependencyInjector.Get<GameObject>("GRAPHIC");
					break;
				default:
					throw new InvalidOperationException();
			}

			return WalkParent(parentRoot.transform, parent);
		}

		private static Transform WalkParent(Transform root, string parent)
		{
			// A null or empty path means the root itself.
			if (String.IsNullOrEmpty(parent))
			{
				return root;
			}

			var parts = parent.Split('/');

			Transform result = root;
			foreach (var part in parts)
			{
				// Each segment is a child lookup from the previous result: "Armature/Hips" finds
				// Armature under the root, then Hips under that. A missing segment throws with its
				// name.
				var found = result.Find(part);
				if (found == null)
				{
					throw new ArgumentException($"Unable to walk hierarchy, a child doesn't exist: {part} ({parent})");
				}

				result = found;
			}

			return result;
		}
	}
}
