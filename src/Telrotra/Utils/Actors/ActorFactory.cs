/*
 * Builds one actor per spawn by filling a fresh dependency injector with bindings drawn from an
 * ActorFactoryConfiguration, then resolving it. GetPreparedInjector binds plain values as
 * instances and most parts as functions that receive the injector and pull their own dependencies
 * from it, so the root object, graphic, brain, animator pieces and Actor component are created as
 * resolution requests them. SpawnActorFromPreparedInjector resolves such an injector, initializes
 * the Actor with the resolved executors, infos and animator wrapper, registers it in the global
 * EntityDatabase and activates the brain if one was configured. The injector's shared
 * IInjectorModule list links the brain and the interface injector.
 */
#region

using System;
using System.Collections.Generic;
using Telrotra.Utils.Animations;
using Telrotra.Utils.AI;
using Telrotra.Utils.Bones;
using Telrotra.Utils.Events;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Services;
using UnityEngine;

#endregion

namespace Telrotra.Utils.Actors
{
    /// <summary>
    /// Factory class that takes care of instantiating and distributing the components needed
    /// for an Actor to function.
    /// </summary>
    public class ActorFactory
    {
        /// <summary>
        /// Supplies every value read during preparation; it is also bound into the injector so the
        /// binding functions read it back from there.
        /// </summary>
        public ActorFactoryConfiguration Configuration { get; }

        // Constructors -----------------------------------------------------------------------------

        public ActorFactory(ActorFactoryConfiguration configuration)
        {
            Configuration = configuration;
        }

        // Public methods ---------------------------------------------------------------------------

        public Actor SpawnConfiguredActor(string name, Vector3 startPosition, Quaternion startRotation)
        {
            // Preparing and spawning are separate public steps; a caller may alter the injector
            // returned by GetPreparedInjector before handing it to SpawnActorFromPreparedInjector.
            IDependencyInjector localInjector = GetPreparedInjector(name, startPosition, startRotation);
            return SpawnActorFromPreparedInjector(localInjector);
        }

        /// <summary>
        /// Expects the bindings made by GetPreparedInjector, since it reads
        /// ActorFactoryConfiguration, IEntity, Executor, Info, AnimatorWrapper and Brain from the
        /// injector.
        /// </summary>
        public Actor SpawnActorFromPreparedInjector(IDependencyInjector preparedDependencyInjector)
        {
            // Resolution has to come first so the GameObjects, components and constructor-provided
            // bindings exist before anything is read below.
            preparedDependencyInjector.ResolveAll();

            // After resolving Constructors and thereby including Executors and Infos to the list of IInjectorModules,
            // we no longer need the original list present in the dependency injector. We will unbind it here to reduce overhead,
            // if later on a feature to add Unity's Awake and Start methods to IInjectorModules is brought up.
            preparedDependencyInjector.Unbind<List<Constructor>>();
            // The entity database comes from the global service locator, not from the local
            // injector.
            EntityDatabase entityDatabase = GlobalServiceLocator.Instance.Get<EntityDatabase>(null, true, true);

            string[] entityTags = preparedDependencyInjector.Get<ActorFactoryConfiguration>(null, true, true).GetTags();
            // IEntity is bound through GetEntity, which returns the Actor added by AddActor, so
            // the cast yields that component.
            Actor actor = preparedDependencyInjector.Get<IEntity>(null, true, true) as Actor;
            actor.Initialize(
                preparedDependencyInjector.Get<ActorFactoryConfiguration>(null, true, true).ActorType,
                preparedDependencyInjector.GetAll<Executor>(),
                preparedDependencyInjector.GetAll<Info>(),
                preparedDependencyInjector.Get<AnimatorWrapper>(null, true, true));
            // Registration follows Initialize, so the actor already has its type, executors, infos
            // and animator wrapper when it joins the database with the configured tags.
            actor.InitializeEntity(entityDatabase, entityTags);

            // InstantiateBrain yields null when the configuration has no brain prefab, hence the
            // check; activation comes last, after the actor is initialized and registered.
            Brain brain = preparedDependencyInjector.Get<Brain>(null, true, true);
            if (brain != null)
            {
                brain.Activate();
            }

            return actor;
        }

        /// <summary>
        /// Apart from the EventDispatcher, the module list and the Constructor objects instantiated
        /// in BindConstructors, the parts are created by the bound functions when the injector
        /// resolves them.
        /// </summary>
        public IDependencyInjector GetPreparedInjector(string name, Vector3 startPosition, Quaternion startRotation)
        {
            // A new injector per call keeps each actor's bindings, and the objects they create,
            // apart from other actors.
            IDependencyInjector localInjector = new DependencyInjector("InjectDependencies");

            // Adding GlobalServiceLocator to inject services to actors.
            localInjector.Aggregate(GlobalServiceLocator.Instance);

            //Basic values
            localInjector.Bind<string>("NAME").ToInstance(name);
            // START_POSITION and START_ROTATION are read by CreateRootObject to place the root
            // object.
            localInjector.Bind<Vector3>("START_POSITION").ToInstance(startPosition);
            localInjector.Bind<Quaternion>("START_ROTATION").ToInstance(startRotation);
            // Bound so the binding functions and SpawnActorFromPreparedInjector read the
            // configuration through the injector.
            localInjector.Bind<ActorFactoryConfiguration>().ToInstance(Configuration);
            // One list object is shared: InstantiateBrain hands it to Brain.Initialize, and
            // InstantiateInterfaceInjector builds an InterfaceInjector from it when there is no
            // brain.
            List<IInjectorModule> modulesToInject = new List<IInjectorModule>();
            localInjector.Bind<List<IInjectorModule>>().ToInstance(modulesToInject);
            // The dispatcher carries the actor's name; AddMecanimAnimationEvents forwards each
            // animation event to it.
            localInjector.Bind<IEventDispatcher>().ToInstance(new EventDispatcher(name));

            // Graphic bindings
            localInjector.Bind<GameObject>("GRAPHIC_PREFAB").ToInstance(Configuration.GetGraphic());
            // GRAPHIC is a fresh clone of GRAPHIC_PREFAB, or null when the configuration has no
            // graphic; BoneTypeLookup, Animator and BiomechanicStateHandler all dereference it and
            // so need a graphic.
            localInjector.Bind<GameObject>("GRAPHIC").ToFunc(InstantiateGraphicFromPrefab);
            localInjector.Bind<BoneTypeLookup>().ToFunc(InstantiateBoneTypeLookup);

            // Brain injection
            localInjector.Bind<Brain>().ToFunc(InstantiateBrain);

            // Animation bindings
            localInjector.Bind<Animator>().ToFunc(GetAnimator);
            // The wrapper wraps the Animator found under the graphic;
            // SpawnActorFromPreparedInjector passes it to Actor.Initialize.
            localInjector.Bind<AnimatorWrapper>().ToFunc(GetAnimatorWrapper);
            // Requesting this binding also assigns the configured controller to the animator, as
            // GetRuntimeAnimatorController shows.
            localInjector.Bind<RuntimeAnimatorController>().ToFunc(GetRuntimeAnimatorController);
            localInjector.Bind<MecanimAnimationEvents>().ToFunc(AddMecanimAnimationEvents);

            // Root object.
            localInjector.Bind<GameObject>("ROOT_GAMEOBJECT").ToFunc(CreateRootObject);
            // ROOT_TRANSFORM is the transform of whatever the ROOT_GAMEOBJECT binding yields.
            localInjector.Bind<Transform>("ROOT_TRANSFORM").ToFunc(GetRootTransform);

            // Biomechanics bindings.
            localInjector.Bind<BiomechanicStateHandler>().ToFunc(AddBiomechanicStateHandler);
            localInjector.Bind<BiomechanicStateInfo>().ToFunc(InstantiateBiomechanicStateInfo);

            // Constructors are bound before executors and infos; both read the same definition
            // array from the configuration.
            BindConstructors(localInjector);
            BindExecutorsAndInfos(localInjector);

            // HierarchySetupProcess is built through its constructor, which takes the injector
            // itself.
            localInjector.Bind<HierarchySetupProcess>().ToConstructor<HierarchySetupProcess>(0, true);
            
            // Actor bindings.
            localInjector.Bind<Actor>().ToFunc(AddActor);
            // Both bindings end up pointing at the same component, because AddActor and GetEntity
            // rebind themselves to the created instance.
            localInjector.Bind<IEntity>().ToFunc(GetEntity);

            // Executors, infos and BiomechanicStateInfo are all injected through this binding.
            localInjector.Bind<IInterfaceInjector>().ToFunc(InstantiateInterfaceInjector);
            return localInjector;
        }

        // Core methods
        // ---------------------------------------------------------------------------
        private GameObject CreateRootObject(IDependencyInjector dependencyInjector)
        {
            // The root is named "[Actor] " plus the configured "Name" string, falling back to the
            // NAME binding; e.g. no "Name" entry and NAME "Guard" gives "[Actor] Guard".
            ActorFactoryConfiguration config = dependencyInjector.Get<ActorFactoryConfiguration>(null, true, true);
            GameObject rootObj = new GameObject("[Actor] " + config.GetString("Name", dependencyInjector.Get<string>("NAME")));

            // Without a "Tag" entry the root gets Unity's built-in "Untagged" tag.
            rootObj.tag = config.GetString("Tag", "Untagged");

            var layer = config.GetString("Layer", "");
            // The layer is set only when a non-empty "Layer" entry exists; otherwise the new
            // GameObject keeps its default layer.
            if (!String.IsNullOrEmpty(layer))
            {
                rootObj.layer = LayerMask.NameToLayer(layer);
            }

            rootObj.transform.position = dependencyInjector.Get<Vector3>("START_POSITION");
            rootObj.transform.rotation = dependencyInjector.Get<Quaternion>("START_ROTATION");

            // Graphics and brain, if available, is added as child but otherwise don't need any other changes.
            GameObject graphic = dependencyInjector.Get<GameObject>("GRAPHIC");
            // Requesting GRAPHIC above creates the graphic clone; it is null when no prefab is
            // configured.
            if (graphic != null)
            {
                // Parenting and then zeroing the local position and rotation puts the child
                // exactly at the root's start pose.
                graphic.transform.parent = rootObj.transform;
                graphic.transform.localPosition = Vector3.zero;
                graphic.transform.localRotation = Quaternion.identity;
            }

            // The brain clone is reparented the same way; it is null when no brain is configured.
            Brain brain = dependencyInjector.Get<Brain>(null, true, true);
            if (brain != null)
            {
                brain.transform.parent = rootObj.transform;
                brain.transform.localPosition = Vector3.zero;
                brain.transform.localRotation = Quaternion.identity;
            }

            return rootObj;
        }

        private Transform GetRootTransform(IDependencyInjector localInjector)
        {
            return localInjector.Get<GameObject>("ROOT_GAMEOBJECT").transform;
        }

        private GameObject InstantiateGraphicFromPrefab(IDependencyInjector localInjector)
        {
            GameObject prefab = localInjector.Get<GameObject>("GRAPHIC_PREFAB");

            if (prefab != null)
            {
                // Components added later, such as BiomechanicStateHandler, go on this clone rather
                // than on the prefab asset.
                return GameObject.Instantiate(prefab);
            }

            return null;
        }

        private BoneTypeLookup InstantiateBoneTypeLookup(IDependencyInjector localInjector)
        {
            // The lookup is built from the graphic's transform, so it needs a graphic.
            return new BoneTypeLookup(localInjector.Get<GameObject>("GRAPHIC").transform);
        }

        private Brain InstantiateBrain(IDependencyInjector localInjector)
        {
            ActorFactoryConfiguration config = localInjector.Get<ActorFactoryConfiguration>(null, true, true);
            // No brain prefab means no brain; CreateRootObject, InstantiateInterfaceInjector and
            // SpawnActorFromPreparedInjector all check for null.
            if (localInjector.Get<ActorFactoryConfiguration>(null, true, true).GetBrain() == null)
            {
                return null;
            }

            // Clones the prefab's whole GameObject and takes the Brain from the clone's root, so
            // the brain prefab must carry a Brain component on its root object.
            Brain brain = GameObject.Instantiate(config.GetBrain().gameObject).GetComponent<Brain>();
            // The brain receives the shared module list and the injector;
            // InstantiateInterfaceInjector later takes its InterfaceInjector from brain.Activator.
            brain.Initialize(localInjector.Get<List<IInjectorModule>>(), localInjector);

            return brain;
        }

        private Animator GetAnimator(IDependencyInjector localInjector)
        {
            // Searches the graphic and its children, so the Animator may sit deeper in the prefab
            // hierarchy than the root.
            return localInjector.Get<GameObject>("GRAPHIC").GetComponentInChildren<Animator>();
        }

        private AnimatorWrapper GetAnimatorWrapper(IDependencyInjector localInjector)
        {
            return new AnimatorWrapper(localInjector.Get<Animator>());
        }

        private RuntimeAnimatorController GetRuntimeAnimatorController(IDependencyInjector localInjector)
        {
            // A configured controller replaces whatever controller the graphic's Animator already
            // had; otherwise the existing one is kept and returned.
            RuntimeAnimatorController SOController = localInjector.Get<ActorFactoryConfiguration>(null, true, true).GetController();
            if (SOController != null)
            {
                var anim = localInjector.Get<Animator>();
                anim.runtimeAnimatorController = SOController;
            }

            return localInjector.Get<Animator>().runtimeAnimatorController;
        }

        private MecanimAnimationEvents AddMecanimAnimationEvents(IDependencyInjector localInjector)
        {
            // The events component is looked for on the Animator's GameObject and its children,
            // and added to the Animator's object only when none exists.
            GameObject graphics = localInjector.Get<Animator>().gameObject;
            MecanimAnimationEvents events = graphics.GetComponentInChildren<MecanimAnimationEvents>();

            if (events == null)
            {
                events = graphics.AddComponent<MecanimAnimationEvents>();
            }

            // The dispatcher is looked up each time an event fires, then the event and its
            // argument are wrapped in an AnimationEventWrapper and invoked.
            events.AnimationEvent += (evt, a) => localInjector
                .Get<IEventDispatcher>()
                .Invoke(new AnimationEventWrapper(evt, a));

            return events;
        }

        private BiomechanicStateHandler AddBiomechanicStateHandler(IDependencyInjector localInjector)
        {
            // Each call adds another component to the graphic rather than reusing an existing one.
            return localInjector.Get<GameObject>("GRAPHIC").AddComponent<BiomechanicStateHandler>();
        }

        private BiomechanicStateInfo InstantiateBiomechanicStateInfo(IDependencyInjector localInjector)
        {
            BiomechanicStateInfo info = new BiomechanicStateInfo();
            // The info gets its interface dependencies from the IInterfaceInjector binding, as
            // executors and infos do.
            localInjector.Get<IInterfaceInjector>().Inject(info);
            return info;
        }

        /// <summary>
        /// Sets up a Constructor so that it can be constructed when we later on resolve the injection etc.
        /// <param name="injector"></param>
        /// </summary>
        private void BindConstructors(IDependencyInjector injector)
        {
            // Every constructor in every definition gets a string key from one running counter, so
            // keys are unique across definitions; e.g. two definitions with two and one
            // constructors give keys "0", "1" and "2".
            ActorFactoryConfiguration.ConstructorExecutorAndInfoData[] constructorData = injector.Get<ActorFactoryConfiguration>(null, true, true).GetConstructorExecutorAndInfoData();
            int constructorCounter = 0;

            for (int i = 0; i < constructorData.Length; i++)
            {
                ActorFactoryConfiguration.ConstructorExecutorAndInfoData passingData = constructorData[i];
                for (int j = 0; j < passingData.definition.constructors.Count; j++)
                {
                    // Constructor objects are instantiated now, while preparing, not during
                    // resolution.
                    Constructor constructor = passingData.definition.constructors[j].Instantiate();
                    // Held in a local per iteration, so each closure below keeps its own key.
                    string constructorKey = constructorCounter.ToString();

                    //Setting up bindings properly
                    if (constructor.Bindings != null && constructor.Bindings.Count > 0)
                    {
                        // For each type and key the constructor promises, a placeholder binding
                        // resolves the constructor by its key and itself returns null; the real
                        // value has to come from the constructor's ProvideBindings.
                        foreach (KeyValuePair<Type, string> kvp in constructor.Bindings)
                        {
                            injector.Bind(kvp.Key, kvp.Value)
                                .ToFunc(localInjector =>
                                {
                                    injector.Get<Constructor>(constructorKey);
                                    return null;
                                });
                        }
                    }

                    //Bind back to so we can use it later.
                    injector.Bind(constructor.GetType(), constructorCounter.ToString())
                        .ToFunc(localInjector =>
                        {
                            // Running this binding injects the constructor's dependencies, then
                            // lets it register its promised bindings on the injector.
                            localInjector.Inject(constructor);
                            constructor.ProvideBindings(localInjector);

                            if (constructor.Bindings != null)
                            {
                                foreach (KeyValuePair<Type, string> kvp in constructor.Bindings)
                                {
                                    // Each promise is checked after ProvideBindings; a missing
                                    // binding is logged as an error, not thrown.
                                    if (!injector.Contains(kvp.Key, kvp.Value))
                                    {
                                        LogUtil.Error("[System]", this,
                                            "Constructor promised to bind " + kvp.Key.Name + " " + kvp.Value +
                                            " but did not!");
                                    }
                                }
                            }

                            // The binding's own value is null; the constructor is run only for
                            // what it registers on the injector.
                            return null;
                        });

                    constructorCounter++;
                }
            }
        }

        /// <summary>
        /// Setting up bindings and where these resolves into local instances, bound to local injector.
        /// <remarks>To be used when spawning actors.</remarks>
        /// </summary>
        private void BindExecutorsAndInfos(IDependencyInjector injector)
        {
            // Executors and infos from all definitions are bound by their DataType, without a key.
            foreach (ActorFactoryConfiguration.ConstructorExecutorAndInfoData definition in injector.Get<ActorFactoryConfiguration>(null, true, true).GetConstructorExecutorAndInfoData())
            {
                //Executors
                for (int i = 0; i < definition.definition.executors.Count; i++)
                {
                    ExecutorTemplate template = definition.definition.executors[i];
                    injector.Bind(template.DataType)
                        .ToFunc(localInjector =>
                        {
                            // Each resolution creates a new executor from the template and injects
                            // it through the IInterfaceInjector binding.
                            Executor executor = template.Instantiate();
                            injector.Get<IInterfaceInjector>().Inject(executor);
                            return executor;
                        });
                }

                //Infos
                for (int i = 0; i < definition.definition.infos.Count; i++)
                {
                    InfoTemplate template = definition.definition.infos[i];
                    injector.Bind(template.DataType)
                        .ToFunc(localInjector =>
                        {
                            // Infos are built the same way as executors.
                            Info info = template.Instantiate();
                            injector.Get<IInterfaceInjector>().Inject(info);
                            return info;
                        });
                }
            }
        }

        private Actor AddActor(IDependencyInjector localInjector)
        {
            GameObject rootObject = localInjector.Get<GameObject>("ROOT_GAMEOBJECT");
            // The Actor component goes on the root object, so requesting Actor also requests the
            // root, and through it the graphic and brain.
            Actor actor = rootObject.AddComponent<Actor>();
            // Rebinding to the instance makes Actor lookups through this binding return this
            // component.
            localInjector.Bind<Actor>().ToInstance(actor);

            return actor;
        }

        private IEntity GetEntity(IDependencyInjector localInjector)
        {
            IEntity entity = localInjector.Get<Actor>();
            // IEntity is rebound the same way, to the same Actor.
            localInjector.Bind<IEntity>().ToInstance(entity);
            return entity;
        }

        private IInterfaceInjector InstantiateInterfaceInjector(IDependencyInjector localInjector)
        {
            Brain brain = localInjector.Get<Brain>();

            if (brain != null)
            {
                // If a brain is present, when this function has returned, the injection has propagated through the Brain.
                // At this point in time all IInjectorModules have exchanged their info with each other.
                // This means that we can return the finished InterfaceInjector from the Brain.
                return brain.Activator.InterfaceInjector;
            }
            else
            {
                // Otherwise, we have to create a new InterfaceInjector and pass all the current injectormodules to it after the injection has a chance to finish.
                List<IInjectorModule> injectorModules = localInjector.Get<List<IInjectorModule>>();
                // The InterfaceInjector receives the shared module list, and the local injector is
                // appended to that same list after construction.
                InterfaceInjector interfaceInjector = new InterfaceInjector(injectorModules);
                injectorModules.Add(localInjector);
                return interfaceInjector;
            }
        }
    }
}
