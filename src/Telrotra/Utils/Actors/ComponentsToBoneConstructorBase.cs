/*
 * Stores serialized pairs of bone name and identifier for constructors that place components on
 * several bones. It adds no construction logic or bindings itself.
 */
using System;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Bones;
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
    public abstract class ComponentsToBoneConstructorBase : Constructor
    {
        [SerializeField]
        protected ComponentData[] components;

        [Serializable]
        public class ComponentData
        {
            /// <summary>
            /// The bone name to resolve, constrained in the editor to BoneType constants.
            /// </summary>
            [SerializeField]
            [ConstantTag(typeof(string), typeof(BoneType))]
            public string Bone;

            [SerializeField]
            [ConstantTag(typeof(string), typeof(ActorInjectorIdentifierConstants))]
            public string Identifier;
        }
    }
}
