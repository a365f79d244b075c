/*
 * Base pool whose items are clones of one prefab, each deactivated on creation. The prefab sits in
 * a resource handle that is either loaded from a location or wrapped around a given GameObject,
 * and each new item is the T component of a fresh clone.
 */
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Pooling
{
	public class PrefabObjectPool<T> : MonoBehaviourObjectPool<T> where T: IPoolableObject
	{
		protected ResourceHandle<GameObject> resourceHandle;

		public PrefabObjectPool(string handleLocation, ICallbackService unityCallbackService, int cullSize, string hierarchyPoolContentsName, bool dontDestroyOnLoad = true) : base(unityCallbackService, cullSize, hierarchyPoolContentsName, dontDestroyOnLoad)
		{
			resourceHandle = ResourceHandle.Load<GameObject>(handleLocation);
			// A missing handle or an empty loaded value throws here, in the constructor, before
			// any clone is made.
			if (resourceHandle == null || resourceHandle.Value == null)
			{
				throw new System.NullReferenceException("resourceHandle was null after loading from location " + handleLocation);
			}
		}

		public PrefabObjectPool(GameObject gameObjectHandle, UnityCallbackService unityCallbackService, int cullSize, bool dontDestroyOnLoad = true) : base(unityCallbackService, cullSize, gameObjectHandle.name, dontDestroyOnLoad)
		{
			resourceHandle = new ResourceHandle<GameObject>(gameObjectHandle);
		}

		protected override T InstantiateNewPoolableObject()
		{
			var clone = GameObject.Instantiate(resourceHandle.Value);
			clone.SetActive(false);
			// No component is added here, so a prefab without a T component gives no usable item.
			return clone.GetComponent<T>();
		}
	}
}
