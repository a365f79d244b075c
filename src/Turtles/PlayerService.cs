/*
 * Owns the single player actor. It respawns the actor whenever the running level manager differs
 * from the one it was created for, using that manager's actor type, or PLAYER when none is
 * running. Billboard entities tagged BILLBOARD_UI are bound to the current actor when added and
 * again after each placement. Each level manager's stop event destroys the actor.
 */
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class PlayerService : IBootstrapService
    {
        Actor currentPlayerActor;
        LevelManagerProviderService levelManagerProviderService;
        ActorManagerService actorManagerService;
        EntityAnyTagFilter billboardFilter;

        /// <summary>
        /// Reading this property can destroy the actor and respawn it at the origin if the running
        /// level manager has changed.
        /// </summary>
        public Actor PlayerActor { get => GetOrCreatePlayerActor(); }
        public ILevelManager CurrentScope { get; private set; }

        public PlayerService(ActorManagerService actorManagerService, LevelManagerProviderService levelManagerProviderService, EntityDatabase entityDatabase)
        {
            this.levelManagerProviderService = levelManagerProviderService;
            this.actorManagerService = actorManagerService;

            billboardFilter = new EntityAnyTagFilter(entityDatabase ,new string[] { "BILLBOARD_UI" });
            billboardFilter.EntityAddedEvent += InitializeBillboard;

            levelManagerProviderService.InitialisedEvent += InitializeScopes;
        }

        public void Dispose()
        {
            billboardFilter.EntityAddedEvent -= InitializeBillboard;
            levelManagerProviderService.InitialisedEvent -= InitializeScopes;
        }

        Actor GetOrCreatePlayerActor()
        {
            return GetOrCreatePlayerActor(Vector3.zero, Quaternion.identity);
        }

        Actor GetOrCreatePlayerActor(Vector3 startpos, Quaternion startRot)
        {
            ILevelManager currentLevelManager = levelManagerProviderService.CurrentLevelManager;

            // A destroyed Unity object compares equal to null, so a destroyed actor is replaced
            // here as well.
            if (CurrentScope != currentLevelManager || currentPlayerActor == null)
            {
                if (currentPlayerActor != null) 
                {
                    GameObject.Destroy(currentPlayerActor.gameObject);
                }

                string actorType = (currentLevelManager != null) ? currentLevelManager.PlayerActorType : "PLAYER";
                currentPlayerActor = actorManagerService.SpawnPlayerActor(startpos, startRot, actorType);
                // The actor is kept across scene loads, so scene changes don't remove the player.
                GameObject.DontDestroyOnLoad(currentPlayerActor.gameObject);
                CurrentScope = currentLevelManager;
            }

            return currentPlayerActor;
        }

        /// <summary>
        /// Runs once the provider has gathered its managers, attaching a destroy handler to each
        /// one.
        /// </summary>
        void InitializeScopes(IEnumerable<ILevelManager> levelManagers)
        {
            foreach (var item in levelManagers)
            {
                item.LevelManagerStoppedRunningEvent += () =>
                {
                    Debug.Log("Destroyed");
                    GameObject.Destroy(PlayerActor.gameObject);
                };
            }
        }

        public void PlacePlayer(Vector3 position, Quaternion quaternion)
        {
            GetOrCreatePlayerActor().GetExecutor<GyroCameraExecutor>().PlaceCamera(position, quaternion);
            foreach (var item in billboardFilter)
            {
                InitializeBillboard(item);
            }
        }

        public void RespawnPlayer()
        {
            // The pose is read before DestroyImmediate, which removes the actor at once. The next
            // call therefore sees it as null and spawns a replacement at that pose.
            Vector3 previousPos = PlayerActor.transform.position;
            Quaternion previousRot = PlayerActor.transform.rotation;
            Debug.Log("Destroyed");
            GameObject.DestroyImmediate(PlayerActor.gameObject);
            GetOrCreatePlayerActor(previousPos, previousRot);
            PlacePlayer(previousPos, previousRot);
        }

        /// <summary>
        /// Ties the billboard's world-space UI to the current player actor, creating the actor if
        /// needed.
        /// </summary>
        public void InitializeBillboard(IEntity entity)
        {
            (entity as BillboardBehaviour).InitializeWolrdspaceUI(PlayerActor);
        }
    }


}
