/*
 * Service asset that maps an actor type string to a factory: GetActorFactory scans the
 * configurations in order, wraps the first whose ActorType matches exactly in a new ActorFactory
 * on each call, and returns null when none matches.
 */
using System.Collections.Generic;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
    /// <summary>
    /// A scriptable object resource that contains a list of ActorFactoryConfigurations
    /// </summary>
    public class ActorFactoryLibrary : ScriptableObject, IService
    {
        [SerializeField]
        private List<ActorFactoryConfiguration> factoryConfigurations;

        public ActorFactory GetActorFactory(string actorType)
        {
            foreach (var factoryConfiguration in factoryConfigurations)
            {
                if (factoryConfiguration.ActorType == actorType)
                {
                    return new ActorFactory(factoryConfiguration);
                }
            }

            return null;
        }
    }
}
