/*
 * TargetDefinition is a ScriptableObject asset that holds one serialized target provider template.
 */
using UnityEngine;

using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using Telrotra.Utils.Serialization;

namespace Telrotra.Utils.Entities
{
    public class TargetDefinition : ScriptableObject
    {
        [SerializeField]
        public TargetProviderTemplate targetProvider;
    }
}
