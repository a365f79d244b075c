/*
 * Adds one component to each serialized entry's target transform, then injects it and binds it in
 * the dependency injector. Construct calls AddComponents, which goes through each entry in turn.
 * For each entry, FindParent picks a base GameObject from the injector: ROOT_GAMEOBJECT or
 * GRAPHIC. WalkParent then follows the entry's slash-separated Parent path down from that base.
 * Bindings reports one (T, Identifier) pair per entry, in the same order as AddComponents creates
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
    /// <summary>
    /// Holds the per-entry placement data; subclasses supply the component type and the
    /// construction.
    /// </summary>
    public abstract class ComponentsConstructorBase : Constructor
    {
        [SerializeField]
        protected ComponentData[] components;

        [Serializable]
        public class ComponentData
        {
            [SerializeField]
            public Relative RelativeTo;

            /// <summary>
            /// Slash-separated child path below the chosen base; null or empty means the base
            /// transform itself.
            /// </summary>
            [SerializeField]
            public string Parent;

            /// <summary>
            /// When empty, AddComponents binds the component without a name, but Bindings still
            /// lists the raw string.
            /// </summary>
            [SerializeField]
            [ConstantTag(typeof(string), typeof(ActorInjectorIdentifierConstants))]
            public string Identifier;

            public enum Relative
            {
                Root = 0,
                Graphic = 1,
            }
        }
    }

    public abstract class ComponentsConstructor<T> : ComponentsConstructorBase where T : Component
    {
        [SerializeField]
        protected bool enabled = true;

        /// <summary>
        /// Builds one pair per entry, so duplicate identifiers give duplicate pairs and an empty
        /// array gives an empty list.
        /// </summary>
        public override List<KeyValuePair<Type, string>> Bindings
        {
            get
            {
                var list = new List<KeyValuePair<Type, string>>();
                foreach (ComponentData data in components)
                    list.Add(new KeyValuePair<Type, string>(typeof(T), data.Identifier));
                return list;
            }
        }

        public void InjectDependencies(HierarchySetupProcess hierarchySetupProcess)
        {
        }
        
        protected override void Construct(IDependencyInjector dependencyInjector) =>
            AddComponents(dependencyInjector);
        
        /// <summary>
        /// Entries are processed in array order, and each entry gets its own new component.
        /// </summary>
        protected List<Component> AddComponents(Type type, IDependencyInjector dependencyInjector)
        {
            List<Component> list = new List<Component>();
            foreach (ComponentData data in components)
            {
                Component component = FindParent(dependencyInjector, data).gameObject.AddComponent(type);
                dependencyInjector.Inject(component);
                // The component is bound under the runtime type passed in, not T, and the name
                // becomes null when Identifier is empty.
                dependencyInjector.Bind(type, String.IsNullOrEmpty(data.Identifier) ? null : data.Identifier)
                    .ToInstance(component);
                list.Add(component);
            }
            
            return list;
        }

        /// <summary>
        /// Cast&lt;T&gt; throws on the first element if the type added is not assignable to T.
        /// </summary>
        protected List<T> AddComponents(IDependencyInjector dependencyInjector) =>
            AddComponents(typeof(T), dependencyInjector).Cast<T>().ToList();

        protected Transform FindParent(IDependencyInjector dependencyInjector, ComponentData data)
        {
            Transform root;
            // Any Relative value other than Root or Graphic, such as an int cast to the enum,
            // reaches the default branch and throws.
            switch (data.RelativeTo)
            {
                case ComponentData.Relative.Root:
                    root = dependencyInjector.Get<GameObject>("ROOT_GAMEOBJECT").transform;
                    break;
                case ComponentData.Relative.Graphic:
                    root = dependencyInjector.Get<GameObject>("GRAPHIC").transform;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            return WalkParent(root, data.Parent);
        }

        private static Transform WalkParent(Transform root, string parent)
        {
            if (String.IsNullOrEmpty(parent))
                return root;
            
            // For example, "Body/Arm" finds Body among root's direct children and then Arm under
            // Body. If a segment is missing, an ArgumentException naming that segment is thrown.
            string[] split = parent.Split('/');
            Transform cur = root;
            foreach (string s in split)
            {
                Transform child = cur.Find(s);
                if (child == null)
                    throw new ArgumentException($"Unable to walk hierarchy, a child doesn't exist: {s} ({parent})");
                cur = child;
            }
            
            return cur;
        }
    }
}
