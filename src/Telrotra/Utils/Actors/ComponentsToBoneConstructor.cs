using System;
using System.Collections.Generic;
using System.Linq;
using Telrotra.Utils.Bones;
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
    /// <summary>
    /// Adds one component of type T per entry in components, each on the bone named by that entry,
    /// and binds each under the entry's identifier.
    /// </summary>
    public abstract class ComponentsToBoneConstructor<T> : ComponentsToBoneConstructorBase where T : Component
	{
		/// <summary>
		/// Lists one binding per entry, all typed as T, so the declared bindings match what
		/// AddComponents registers.
		/// </summary>
		public override List<KeyValuePair<Type, string>> Bindings
		{
			get
			{
				var bindings = new List<KeyValuePair<Type, string>>();
				foreach (var data in components)
				{
					bindings.Add(new KeyValuePair<Type, string>(typeof(T), data.Identifier));
				}
				return bindings;
			}
		}

        #region Protected methods

        /// <summary>
        /// This method constructs the behavior at runtime and is where the implementation is made.
        /// </summary>
        /// <param name="dependencyInjector">The dependency handler that implements the dependency injection.</param>
        protected override void Construct(IDependencyInjector dependencyInjector)
        {
			AddComponents(dependencyInjector);
		}

		/// <summary>
		/// This method adds a component to each specified bone and injects dependencies into it.
		/// </summary>
		/// <param name="type">The type of the component to add.</param>
		/// <param name="dependencyInjector">The dependency container.</param>
		/// <returns>The instantiated components.</returns>
		protected List<Component> AddComponents(Type type, IDependencyInjector dependencyInjector)
        {
            // Fetches the bone lookup with the second argument true, which the construction of
            // every entry depends on.
            var boneTypeLookup = dependencyInjector.Get<BoneTypeLookup>(null, true);
			var components = new List<Component>();
            foreach (var data in this.components)
            {
				var comp = boneTypeLookup.GetBone(data.Bone).gameObject.AddComponent(type);
                // Injection runs before binding, so the new component is injected before it can be
                // fetched from the container.
                dependencyInjector.Inject(comp);
                // An empty identifier becomes null, so the component is bound without a name.
                dependencyInjector.Bind(type, string.IsNullOrEmpty(data.Identifier) ? null : data.Identifier).ToInstance(comp);
				components.Add(comp);
            }


			return components;
		}

		/// <summary>
		/// This method adds a component to each specified bone and injects dependencies into it.
		/// </summary>
		/// <param name="dependencyInjector">The dependency container.</param>
		/// <returns>The instantiated components.</returns>
		protected List<T> AddComponents(IDependencyInjector dependencyInjector)
		{
			// The cast requires every added component to be a T; the typed overload always passes
			// typeof(T).
			return AddComponents(typeof(T), dependencyInjector).Cast<T>().ToList();
		}

		#endregion
	}
}
