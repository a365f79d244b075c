using Telrotra.Utils.Attributes;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
    /// <summary>
    /// An unobtruisive monobehaviour that takes an ActorType string and spawns
    /// an actor from the ActorFactory specified at the position and rotation of the monobehaviour
    ///
    /// ActorSpawners should primarily be used in widely reusable scenes, such as the start scene.
    /// </summary>
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class ActorSpawner : MonoBehaviour
    {
        [SerializeField]
        private bool spawnUnderParent;

        [SerializeField]
        [ConstantTag(typeof(string), typeof(ActorType))]
        private string actorType;

        protected Actor instance;

        public string ActorType
        {
            get { return actorType; }
        }

        /// <summary>
        /// ExecuteInEditMode calls Start in the editor too; spawning only happens in play mode.
        /// </summary>
        protected virtual void Start()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            instance = SpawnActor();

            // Places the actor next to the spawner in the hierarchy; its world position still
            // comes from the spawner.
            if (spawnUnderParent)
            {
                instance.transform.SetParent(transform.parent);
            }
        }

        protected virtual void Update()
        {
        }

        /// <summary>
        /// Throws if the library holds no configuration for actorType, since GetActorFactory then
        /// returns null.
        /// </summary>
        public virtual Actor SpawnActor()
        {
            return GlobalServiceLocator.Instance.Get<ActorFactoryLibrary>()
                .GetActorFactory(actorType)
                .SpawnConfiguredActor(gameObject.name, transform.position, transform.rotation);
        }

        void OnDrawGizmos()
        {
            // Draws a 1 by 2 by 1 box lifted by 1 unit, so its bottom sits on the spawner's
            // position.
            Gizmos.DrawWireCube(transform.position + Vector3.up * 1, new Vector3(1, 2, 1));

        }

    }
}
