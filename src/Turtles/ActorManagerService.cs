/*
 * Spawns actors through factories looked up by a type string, editing each prepared injector's
 * bindings before the spawn. For dispensers, the graphic binding is replaced with the given model
 * and, if a dispatcher is given, the event dispatcher binding is replaced too. For players, the
 * animation-related bindings are removed before spawning.
 */
using Telrotra.Utils.Services;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Events;
using Telrotra.Utils.Injection;
using UnityEngine;
using Telrotra.Utils.Animations;

namespace Turtles
{
    public class ActorManagerService : IService
    {
        ActorFactory actorFactory;
        ActorFactoryLibrary actorFactoryLibrary;

        public ActorManagerService(ActorFactoryLibrary actorFactoryLibrary)
        {
            this.actorFactoryLibrary = actorFactoryLibrary;
        }

        public Actor SpawnDispenser(GameObject model, Vector3 position, Quaternion rotation, string dispenserType, IEventDispatcher eventDispatcher = null)
        {
            var factory = actorFactoryLibrary.GetActorFactory(dispenserType);

            // The dispenser type is used both to look up the factory and as the injector's actor
            // name.
            var injector = factory.GetPreparedInjector(dispenserType, position, rotation);

            // Both graphic keys are cleared first, so only the model bound below can be injected
            // as GRAPHIC.
            injector.Unbind<GameObject>("GRAPHIC_PREFAB");
            injector.Unbind<GameObject>("GRAPHIC");
            injector.Bind<GameObject>("GRAPHIC").ToFunc((x) => { return model; }, true);
            if (eventDispatcher != null)
            {
                // The default dispatcher binding is removed before binding the caller's instance;
                // when no dispatcher is given, the factory's own binding stays.
                injector.Unbind<IEventDispatcher>();
                injector.Bind<IEventDispatcher>().ToInstance(eventDispatcher);
            }
            return factory.SpawnActorFromPreparedInjector(injector);
        }

        public Actor SpawnPlayerActor(Vector3 position, Quaternion rotation, string actorType, string actorName = "Player")
        {
            var factory = actorFactoryLibrary.GetActorFactory(actorType);

            var injector = factory.GetPreparedInjector(actorName, position, rotation);

            return UnbindAndSpawnPlayer(factory, injector);
        }

        /// <summary>
        /// Removes the Animator, AnimatorWrapper, controller and Mecanim event bindings so the
        /// player is spawned without them.
        /// </summary>
        Actor UnbindAndSpawnPlayer(ActorFactory factory, IDependencyInjector injector)
        {
            injector.Unbind<Animator>();
            injector.Unbind<AnimatorWrapper>();
            injector.Unbind<RuntimeAnimatorController>();
            injector.Unbind<MecanimAnimationEvents>();
            return factory.SpawnActorFromPreparedInjector(injector);
        }
    }
}
