/*
 * Keeps serialized object references on a scene object that then destroys itself in Awake.
 */
namespace Telrotra.Utils.OBB
{
    using UnityEngine;

    public class ObbAssetCacher : MonoBehaviour
    {
#pragma warning disable 414
        [SerializeField]
        private Object[] cachedObjects;
#pragma warning restore 414

        protected void Awake()
        {
            Destroy(gameObject);
        }
    }
}
