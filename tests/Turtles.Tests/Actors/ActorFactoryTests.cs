/*
 * Covers three ways an actor comes to life: from a configuration built here out of JSON, from an
 * ActorSpawner that uses the shipped factory library, and together with a Brain whose flow runs
 * over the actor's injector. The factory tests share one order of calls: GetPreparedInjector, then
 * changes to the injector's bindings, then SpawnActorFromPreparedInjector, which reads those
 * bindings. BrainProbeAction keeps what it is given in static fields, so its values outlive a
 * test.
 */
using System;
using System.Collections.Generic;
using NUnit.Framework;
using Telrotra.Utils.Actors;
using Telrotra.Utils.AI;
using Telrotra.Utils.CombatData;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Events;
using Telrotra.Utils.Injection;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;

namespace Turtles.Tests.Actors
{
    /// <summary>
    /// Job: ActorFactory builds an actor from its configuration, through the actor's own injector:
    /// constructors build the hierarchy, executors listen on the actor's own dispatcher, and the
    /// actor joins the entity database with its tags.
    /// </summary>
    public class ActorFactoryTests : EngineFixture
    {
        /// <summary>
        /// The configuration asset as it holds its data; its definitions are assets of their own,
        /// which JSON can only name, so they are handed over here.
        /// </summary>
        private class BuiltConfiguration : ActorFactoryConfiguration
        {
            /// <summary>
            /// Replaces the executors array outright, wrapping each definition in its own entry;
            /// with no definitions the configuration ends up with an empty array.
            /// </summary>
            public void SetDefinitions(params ConstructorExecutorInfoDefinition[] definitions)
            {
                executors = Array.ConvertAll(definitions, d => new ConstructorExecutorAndInfoData { definition = d });
            }
        }

        /// <summary>
        /// Makes the spawner's protected instance readable, so a test can reach the actor the
        /// spawner made.
        /// </summary>
        private class ProbeSpawner : ActorSpawner
        {
            public Actor Instance => instance;
        }

        /// <summary>
        /// An action of the brain's flow, which records what the actor's injector gave it.
        /// </summary>
        public class BrainProbeAction : StateAction
        {
            /// <summary>
            /// Static, because the action is built inside the flow data and the test keeps no
            /// reference to it; the brain test resets Health so that only a value from its own run
            /// can pass.
            /// </summary>
            public static HealthExecutor Health;
            public static IEventDispatcher Channel;

            /// <summary>
            /// The brain test expects this to receive the actor's own HealthExecutor and the
            /// dispatcher its injector holds.
            /// </summary>
            public void InjectDependencies(HealthExecutor health, IEventDispatcher channel)
            {
                Health = health;
                Channel = channel;
            }
        }

        /// <summary>
        /// Builds one entry of a definition list; only double quotes in data are escaped, so data
        /// goes in as a JSON string. Example: Template(typeof(HealthExecutor),
        /// "{\"maxHealth\":30}") gives the full type name as type, "HealthExecutor" as identifier
        /// and {\"maxHealth\":30} as data.
        /// </summary>
        private static string Template(Type type, string data)
        {
            return "{\"type\":\"" + type.FullName + "\",\"identifier\":\"" + type.Name + "\",\"data\":\"" + data.Replace("\"", "\\\"") + "\"}";
        }

        /// <summary>
        /// The result has actor type HERO, the Name "Hero", the tag HERO_TAG, three constructors
        /// and one HealthExecutor with 30 maximum health; both factory tests assert against these
        /// values.
        /// </summary>
        private static BuiltConfiguration Configuration()
        {
            var definition = ScriptableObject.CreateInstance<ConstructorExecutorInfoDefinition>();
            // The collider's constructor comes first, yet the hierarchy it is placed in is built
            // before it runs.
            JsonUtility.FromJsonOverwrite("{\"constructors\":[" +
                Template(typeof(SphereColliderComponentConstructor), "{\"RelativeTo\":1,\"parent\":\"Arm/Hand\",\"identifier\":\"HAND\",\"properties\":{\"IsTrigger\":true,\"Radius\":0.25}}") + "," +
                Template(typeof(GameObjectConstructor), "{\"name\":\"Hand\",\"RelativeTo\":1,\"parent\":\"Arm\"}") + "," +
                Template(typeof(CapsuleColliderComponentToBoneConstructor), "{\"bone\":\"Hand\",\"identifier\":\"HAND_BONE\",\"properties\":{\"Height\":0.5}}") +
                "],\"executors\":[" + Template(typeof(HealthExecutor), "{\"maxHealth\":30}") + "],\"infos\":[]}", definition);

            var configuration = ScriptableObject.CreateInstance<BuiltConfiguration>();
            JsonUtility.FromJsonOverwrite("{\"actorType\":\"HERO\",\"stringData\":[{\"key\":\"Name\",\"value\":\"Hero\"}],\"entityTags\":[\"HERO_TAG\"]}", configuration);
            configuration.SetDefinitions(definition);
            return configuration;
        }

        [Test]
        public void SpawnedActor_IsBuiltByItsConstructors_AndItsExecutorsHearItsOwnDispatcher()
        {
            var factory = new ActorFactory(Configuration());
            // As ActorManagerService.SpawnDispenser does: the actor takes a model in the scene as
            // its graphic.
            var model = new GameObject("Model");
            model.AddComponent<Animator>();
            // The prepared injector carries the id and the pose; the actor it yields is expected
            // at position (1, 2, 3).
            IDependencyInjector injector = factory.GetPreparedInjector("hero-1", new Vector3(1, 2, 3), Quaternion.identity);
            // Both graphic bindings are removed before GRAPHIC is bound again, so the actor takes
            // the scene model with its Animator, and the Arm/Hand hierarchy is then looked for
            // under that model.
            injector.Unbind<GameObject>("GRAPHIC_PREFAB");
            injector.Unbind<GameObject>("GRAPHIC");
            injector.Bind<GameObject>("GRAPHIC").ToFunc(x => model);

            Actor actor = factory.SpawnActorFromPreparedInjector(injector);

            // The name is "[Actor] " followed by the configuration's Name value.
            Assert.AreEqual("[Actor] Hero", actor.name);
            Assert.AreEqual("HERO", actor.ActorType);
            Assert.AreEqual(new Vector3(1, 2, 3), actor.transform.position);
            Assert.AreSame(actor.transform, model.transform.parent);
            Transform hand = model.transform.Find("Arm/Hand");
            Assert.IsNotNull(hand);
            // Each collider constructor's identifier is expected to name its component in the
            // injector.
            Assert.AreSame(hand.GetComponent<SphereCollider>(), injector.Get<SphereCollider>("HAND"));
            Assert.AreEqual(0.25f, hand.GetComponent<SphereCollider>().radius);
            Assert.AreSame(hand.GetComponent<CapsuleCollider>(), injector.Get<CapsuleCollider>("HAND_BONE"));
            Assert.AreEqual(0.5f, hand.GetComponent<CapsuleCollider>().height);
            CollectionAssert.Contains(GlobalServiceLocator.Instance.Get<EntityDatabase>(), actor);
            Assert.IsTrue(actor.HasTag("HERO_TAG"));

            var health = actor.GetExecutor<HealthExecutor>();
            DeathEvent death = null;
            IEventDispatcher channel = injector.Get<IEventDispatcher>();
            channel.Subscribe<DeathEvent>(e => death = e);
            // Another dispatcher does not reach this actor's executors.
            new EventDispatcher("other").Invoke(new HitReceivedEvent(new CombatInfo(null, actor, new DamageInfo(50))));
            Assert.AreEqual(30, health.CurrentHealth);
            channel.Invoke(new HitReceivedEvent(new CombatInfo(null, actor, new DamageInfo(12))));
            Assert.AreEqual(18, health.CurrentHealth);
            Assert.IsNull(death);
            channel.Invoke(new HitReceivedEvent(new CombatInfo(null, actor, new DamageInfo(50))));
            Assert.IsFalse(health.Alive);
            Assert.AreSame(actor, death.Info.Victim());
        }

        [Test]
        public void ActorSpawner_SpawnsTheShippedLibrarysActorOfItsType_WhereItStands()
        {
            // Engine.Start comes before the spawner is added, and the single Step afterwards is
            // what makes the spawner create its actor.
            Engine.Start();
            var spawnPoint = new GameObject("Spawn point");
            spawnPoint.transform.position = new Vector3(0, 0, 5);
            var spawner = spawnPoint.AddComponent<ProbeSpawner>();
            JsonUtility.FromJsonOverwrite("{\"actorType\":\"" + ActorType.PLAYER + "\"}", spawner);

            Engine.Step();

            Actor player = spawner.Instance;
            Assert.AreEqual(ActorType.PLAYER, player.ActorType);
            // The name comes from the spawner's own object, not from the library's configuration.
            Assert.AreEqual("[Actor] Spawn point", player.name);
            Assert.AreEqual(new Vector3(0, 0, 5), player.transform.position);
            Assert.IsNotNull(player.transform.GetChild(0).GetComponentInChildren<Camera>());
            Assert.IsNull(GlobalServiceLocator.Instance.Get<ActorFactoryLibrary>().GetActorFactory("NO_SUCH_ACTOR"));
        }

        [Test]
        public void Brain_RunsItsFlowOverTheActorsInjector()
        {
            // Health is static and may still hold an executor from an earlier test.
            BrainProbeAction.Health = null;
            // Flow graphs are not shipped, so the brain's flow is given to it here, and it is
            // initialized as ActorFactory initializes the copy of a configured brain prefab.
            var brain = new GameObject("Brain").AddComponent<Brain>();
            brain.StateMachine.StateMachineData = FlowTestData.Flow("BrainFlow", false).State("Idle", new BrainProbeAction()).Build();
            var factory = new ActorFactory(Configuration());
            IDependencyInjector injector = factory.GetPreparedInjector("hero-1", Vector3.zero, Quaternion.identity);
            var model = new GameObject("Model");
            model.AddComponent<Animator>();
            injector.Bind<GameObject>("GRAPHIC").ToFunc(x => model);
            // The Brain is bound to a function, so it is initialized with the injector's modules
            // and the injector itself only at the moment the factory resolves it.
            injector.Bind<Brain>().ToFunc(x =>
            {
                brain.Initialize(x.Get<List<IInjectorModule>>(), x);
                return brain;
            });
            Engine.Start();

            Actor actor = factory.SpawnActorFromPreparedInjector(injector);
            // A Step after spawning lets the flow enter its Idle state and run the probe action,
            // which the assertions below depend on.
            Engine.Step();

            Assert.AreSame(actor.transform, brain.transform.parent);
            Assert.AreEqual("Idle", brain.Activator.CurrentState.Name);
            Assert.AreSame(actor.GetExecutor<HealthExecutor>(), BrainProbeAction.Health);
            Assert.AreSame(injector.Get<IEventDispatcher>(), BrainProbeAction.Channel);
        }
    }
}
