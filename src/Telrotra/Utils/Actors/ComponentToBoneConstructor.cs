/*
 * Construct hands off to the virtual AddComponent(injector), which calls the Type overload with
 * typeof(T). That overload gets BoneTypeLookup from the injector, maps the bone string to a bone,
 * adds the component to that bone's GameObject, injects it, and binds it as T under identifier.
 * Bindings reports the same single (T, identifier) pair.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Bones;
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
    /// <summary>
    /// Adds one T to the bone named by the serialized bone string, resolved through the injected
    /// BoneTypeLookup, and binds it to identifier.
    /// </summary>
    public abstract class ComponentToBoneConstructor<T> : Constructor where T : Component
    {
        [SerializeField]
        [ConstantTag(typeof(string), typeof(BoneType))]
        protected string bone;

        [SerializeField]
        [ConstantTag(typeof(string), typeof(ActorInjectorIdentifierConstants))]
        protected string identifier;

        public override List<KeyValuePair<Type, string>> Bindings =>
            new List<KeyValuePair<Type, string>> { new KeyValuePair<Type, string>(typeof(T), identifier) };

        protected override void Construct(IDependencyInjector dependencyInjector) =>
            AddComponent(dependencyInjector);

        protected Component AddComponent(Type type, IDependencyInjector dependencyInjector)
        {
            // The bone string is resolved on every call, so an unknown bone name fails here,
            // before any component is added.
            Component component = dependencyInjector.Get<BoneTypeLookup>().GetBone(bone).gameObject.AddComponent(type);
            // The component is injected before it is bound.
            dependencyInjector.Inject(component);
            // The type passed in must be T or derive from it; otherwise this cast throws, even
            // though the component has already been added and injected.
            dependencyInjector.Bind<T>(identifier).ToInstance((T) component);
            return component;
        }

        /// <summary>
        /// Subclasses can override this to add extra setup around the added component.
        /// </summary>
        protected virtual T AddComponent(IDependencyInjector dependencyInjector) =>
            (T) AddComponent(typeof(T), dependencyInjector);
    }
}
