/*
 * Four constructors that add a component whose type is picked in the inspector as a type-name
 * string limited to Component subtypes. The string is resolved with LoadType at construction time.
 * They call the Type-taking overloads of their generic bases, so the components are created as the
 * loaded type rather than as plain Component. Only CustomComponentsConstructor overrides Bindings
 * to report that loaded type.
 */
using Telrotra.Utils.Bones;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Filter;
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
	public class CustomComponentConstructor : ComponentConstructor<Component>
	{
		#region Inspector-serialized properties

		[SerializeField, TypeFilter(typeof(Component))]
		private string component;

		#endregion

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			AddComponent(component.LoadType(), dependencyInjector);
		}
	}

	public class CustomComponentsConstructor : ComponentsConstructor<Component>
	{
		#region Inspector-serialized properties

		[SerializeField, TypeFilter(typeof(Component))]
		private string component;

		#endregion

		public override System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, string>> Bindings
		{
			get
			{
				var bindings = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Type, string>>();
				foreach (var data in components)
				{
					// LoadType runs once per entry each time Bindings is read, giving one
					// loaded-type binding per identifier.
					bindings.Add(new System.Collections.Generic.KeyValuePair<System.Type, string>(component.LoadType(), data.Identifier));
				}
				return bindings;
			}
		}

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			AddComponents(component.LoadType(), dependencyInjector);
		}
	}
}
namespace Telrotra.Utils.Actors
{
	public class CustomComponentToBoneConstructor : ComponentToBoneConstructor<Component>
	{
		#region Inspector-serialized properties

		[SerializeField, TypeFilter(typeof(Component))]
		private string component;

		#endregion

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			AddComponent(component.LoadType(), dependencyInjector);
		}
	}

	public class CustomComponentsToBoneConstructor : ComponentsToBoneConstructor<Component>
	{
		#region Inspector-serialized properties

		[SerializeField, TypeFilter(typeof(Component))]
		private string component;

		#endregion

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			// The inherited Bindings reports Component for each entry, while the to-bone
			// AddComponents binds each instance under the loaded type.
			AddComponents(component.LoadType(), dependencyInjector);
		}
	}
}
