/*
 * Spawner that, in play mode, takes its first child as the dispenser model and asks the
 * ActorManagerService to spawn a dispenser actor at that model's position and rotation. On reset
 * it resets the spawned actor's DispenserExecutor, detaches the model and strips two components
 * from it, and only then runs the base reset. When the spawner is destroyed, it destroys the
 * spawned actor's GameObject.
 */
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class Dispenser : ResettableActorSpawner
    {
        private GameObject model;

        protected override void Start()
        {
            // Outside play mode this returns early, so the model is never cached and the base
            // Start never runs.
            if (!Application.isPlaying)
            {
                return;
            }

            // Relies on child order: if the model is not the first child, the wrong object is
            // passed to SpawnDispenser.
            model = transform.GetChild(0).gameObject; // the model should be the first child

            base.Start();
        }

        protected void OnDestroy()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            if (instance != null)
            {
                Destroy(instance.gameObject);
            }
        }

        public override Telrotra.Utils.Actors.Actor SpawnActor()
        {
            return GlobalServiceLocator.Instance.Get<ActorManagerService>().SpawnDispenser(model, model.transform.position, model.transform.rotation, ActorType);
        }
        public override void Reset()
        {
            instance.GetExecutor<DispenserExecutor>().Reset();

            // Runs before base.Reset, so the model is already detached and stripped when the base
            // reset continues.
            CleanupResetAndUnparent(model);

            base.Reset();
        }

        private void CleanupResetAndUnparent(GameObject model)
        {
            // A null parent moves the model to the scene root.
            model.transform.SetParent(null);
            DestroyImmediate(model.GetComponent<Telrotra.Utils.Actors.BiomechanicStateHandler>());
            DestroyImmediate(model.GetComponent<Telrotra.Utils.Animations.MecanimAnimationEvents>());
        }
    }
}
