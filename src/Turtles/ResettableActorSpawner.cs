/*
 * Extends an actor spawner so the level can reset it: once a level manager exists during play, the
 * spawner registers itself, and each Reset replaces the current actor with a freshly spawned one.
 */
using Telrotra.Utils.Actors;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class ResettableActorSpawner : ActorSpawner, IResettableSceneElement
    {
        private bool initialized = false;
        private LevelManagerProviderService levelManagerProvider = null;

        protected void Awake()
        {
            levelManagerProvider = GlobalServiceLocator.Instance.Get<LevelManagerProviderService>();
        }

        protected override void Update()
        {
            base.Update();

            if (!Application.isPlaying)
            {
                return;
            }

            // Registration is retried each frame until the provider reports a level manager, and
            // then happens only once; in edit mode it is skipped.
            if (!initialized)
            {
                ILevelManager level = levelManagerProvider.CurrentLevelManager;
                if (level != null)
                {
                    level.RegisterResettableSceneElement(this);
                    initialized = true;
                }
            }
        }

        public virtual void Reset()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            // If no actor exists yet, Reset only spawns a new one.
            if (instance != null)
            {
                Destroy(instance.gameObject);
            }
            instance = SpawnActor();
        }
    }
}
