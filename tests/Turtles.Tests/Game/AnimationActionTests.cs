using NUnit.Framework;
using Telrotra.Utils.Animations;
using Turtles.AnimActionSystem;
using UnityEngine;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Anim actions. An animation's spawn event names a library entry, whose prefab is
    /// spawned on the entry's bone of the animated object (or at its pose, in the world) with the
    /// entry's offset, and goes once its checks are done.
    /// </summary>
    internal class AnimationActionTests : EngineFixture
    {
        [Test]
        public void ASpawnEventSpawnsItsEntrysPrefabAtTheBone_AndThePrefabGoesWhenDone()
        {
            // The entries are named by the events of the animation clips, which are not shipped.
            JsonUtility.FromJsonOverwrite("{\"entries\":[" +
                "{\"name\":\"PIZZA_SPARKLE\",\"prefab\":\"AnimActions/Effect\",\"relativeTo\":0,\"boneName\":\"Item_R\",\"offset\":{\"position\":{\"x\":0,\"y\":0.5,\"z\":0},\"rotation\":{\"x\":0,\"y\":0,\"z\":0},\"scale\":{\"x\":2,\"y\":2,\"z\":2}}}," +
                "{\"name\":\"DUST\",\"prefab\":\"AnimActions/Effect\",\"relativeTo\":1,\"boneName\":\"Item_R\",\"offset\":{\"position\":{\"x\":0,\"y\":0,\"z\":0},\"rotation\":{\"x\":0,\"y\":0,\"z\":0},\"scale\":{\"x\":1,\"y\":1,\"z\":1}}}]}",
                Resources.Load<AnimationActionLibrary>("AnimationActionLibrary"));
            var leo = new GameObject("Leo");
            leo.AddComponent<Animator>();
            leo.AddComponent<MecanimActionReciever>();
            var hand = new GameObject("Item_R").transform;
            hand.SetParent(leo.transform, false);
            hand.localPosition = new Vector3(0.5f, 1f, 0f);
            leo.transform.position = new Vector3(10f, 0f, 0f);
            Engine.Step();

            var events = leo.GetComponent<MecanimAnimationEvents>();
            events.OnAnimationSpawnEvent(new AnimationEvent { stringParameter = "PIZZA_SPARKLE" });
            events.OnAnimationSpawnEvent(new AnimationEvent { stringParameter = "DUST" });
            events.OnAnimationSpawnEvent(new AnimationEvent { stringParameter = "UNKNOWN" });

            Transform sparkle = hand.Find("Effect(Clone)");
            Assert.That(sparkle, Is.Not.Null, "spawned as a child of the bone");
            Assert.That(sparkle.position, Is.EqualTo(new Vector3(10.5f, 1.5f, 0f)));
            Assert.That(sparkle.localScale, Is.EqualTo(new Vector3(2f, 2f, 2f)));
            AnimationActionPrefab[] effects = Object.FindObjectsOfType<AnimationActionPrefab>();
            Assert.That(effects.Length, Is.EqualTo(2), "nothing for an unknown name");
            Transform dust = System.Array.Find(effects, e => e.transform.parent == null).transform;
            Assert.That(dust.position, Is.EqualTo(new Vector3(10.5f, 1f, 0f)), "at the bone's pose when spawned");

            Engine.Step(2);
            Assert.That(Object.FindObjectsOfType<AnimationActionPrefab>(), Is.Empty, "an effect with nothing to wait for goes at once");
        }
    }
}
