/*
 * Checks that the entity database and tag filters stay in step as entities are added and
 * destroyed, and that a tag-based target provider lets go of the database once disposed. Entities
 * are Actors registered through a small helper. Filters are layered: an any-tag filter reads the
 * database, and an all-tag filter reads that filter. Each test takes the database from the global
 * locator, which EngineFixture disposes before every test, so no entities carry over between
 * tests.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using NUnit.Framework;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles.Tests.Entities
{
    /// <summary>
    /// Job: the entity database holds the live entities, and tag filters over it (and over each
    /// other) follow entities as they come and go.
    /// </summary>
    public class EntityDatabaseTests : EngineFixture
    {

        /// <summary>
        /// Builds a bare Actor (no executors, no infos) on a new GameObject and registers it in the
        /// given database with the given tags. Filters that already exist see it at once.
        /// </summary>
        private static Actor Entity(EntityDatabase database, string name, params string[] tags)
        {
            Actor actor = new GameObject(name).AddComponent<Actor>();
            actor.Initialize(ActorType.NONE, new List<Executor>(), new List<Info>(), null);
            actor.InitializeEntity(database, tags);
            return actor;
        }

        /// <summary>
        /// The filters keep entities in the order they were added, so the ordered collection
        /// asserts also check that order.
        /// </summary>
        [Test]
        public void TagFilters_FollowEntitiesAsTheyComeAndGo()
        {
            Engine.Start();
            EntityDatabase database = GlobalServiceLocator.Instance.Get<EntityDatabase>();
            // Tags that none of the game's services follow.
            Actor walker = Entity(database, "walker", "ENEMY");
            Entity(database, "crate", "PROP");

            // A filter made after entities exist holds those already there.
            var enemiesOrFlying = new EntityAnyTagFilter(database, "ENEMY", "FLYING");
            // The all-tag filter reads the any-tag filter rather than the database, so it only
            // sees entities the first filter already holds.
            var flyingEnemies = new EntityAllTagFilter(enemiesOrFlying, "ENEMY", "FLYING");
            var added = new List<IEntity>();
            var removed = new List<IEntity>();
            flyingEnemies.EntityAddedEvent += added.Add;
            flyingEnemies.EntityRemovedEvent += removed.Add;
            CollectionAssert.AreEqual(new IEntity[] { walker }, enemiesOrFlying);
            // The walker has ENEMY but not FLYING, so it passes the any-tag filter and fails the
            // all-tag one.
            Assert.AreEqual(0, flyingEnemies.Count);

            Actor flyingEnemy = Entity(database, "flying enemy", "ENEMY", "FLYING");
            // The bird joins the any-tag filter through FLYING alone, so it never reaches the
            // added list of the all-tag filter.
            Actor bird = Entity(database, "bird", "FLYING");
            CollectionAssert.AreEqual(new IEntity[] { walker, flyingEnemy, bird }, enemiesOrFlying);
            CollectionAssert.AreEqual(new IEntity[] { flyingEnemy }, added);

            // A destroyed entity leaves the database and every filter on it.
            UnityEngine.Object.Destroy(flyingEnemy.gameObject);
            // Unity's Destroy takes effect after the current update, so a step is needed before
            // the removal reaches the database and both filters.
            Engine.Step();
            CollectionAssert.AreEqual(new IEntity[] { flyingEnemy }, removed);
            CollectionAssert.AreEqual(new IEntity[] { walker, bird }, enemiesOrFlying);
            CollectionAssert.DoesNotContain(database, flyingEnemy);

            // A disposed filter no longer follows its source.
            flyingEnemies.Dispose();
            Entity(database, "late flying enemy", "ENEMY", "FLYING");
            Assert.AreEqual(0, flyingEnemies.Count);
            // The late entity raised no event on the disposed filter, so the single earlier
            // addition is still the only one.
            Assert.AreEqual(1, added.Count);
        }

        /// <summary>
        /// NoInlining keeps the provider reference inside this method's own frame, so no local in
        /// the calling test can keep it alive while the GC runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakReference DisposedTaggedProvider(IEntity expectedTarget)
        {
            // The template's data field holds escaped JSON for the provider's settings, a tags
            // list of ENEMY. Instantiate then builds a TaggedEntityTargetProvider from it.
            TargetProvider provider = JsonUtility.FromJson<TargetProviderTemplate>("{\"type\":\"" + typeof(TaggedEntityTargetProvider).FullName +
                "\",\"identifier\":\"Enemy\",\"data\":\"{\\\"tags\\\":[\\\"ENEMY\\\"]}\"}").Instantiate();
            // The crate has only PROP, so the walker is the one ENEMY-tagged entity the provider
            // can target.
            Assert.AreSame(expectedTarget, provider.Target);
            provider.Dispose();
            return new WeakReference(provider);
        }

        [Test]
        public void ATaggedTargetProvider_TargetsATaggedEntity_AndLetsGoOfTheDatabaseWhenDisposed()
        {
            Engine.Start();
            EntityDatabase database = GlobalServiceLocator.Instance.Get<EntityDatabase>();
            Entity(database, "crate", "PROP");
            Actor walker = Entity(database, "walker", "ENEMY");

            WeakReference provider = DisposedTaggedProvider(walker);
            // A second collection after finalizers run also frees objects that finalizers
            // released. If anything still reachable, such as the database, held the disposed
            // provider, IsAlive would stay true.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            Assert.IsFalse(provider.IsAlive);
        }
    }
}
