/*
 * Pool of clones of any prefab. A clone without an IPoolableObject component is given a
 * BasePoolableMonoBehaviour, so every pooled instance can be handled through that interface.
 */
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Pooling
{
	public class AnyPrefabObjectPool : PrefabObjectPool<IPoolableObject>
	{
		public AnyPrefabObjectPool(string handleLocation, ICallbackService unityCallbackService, int cullSize, string hierarchyPoolContentsName, bool dontDestroyOnLoad = true) : base(handleLocation, unityCallbackService, cullSize, hierarchyPoolContentsName, dontDestroyOnLoad)
		{
			
		}

		public AnyPrefabObjectPool(GameObject gameObjectHandle, UnityCallbackService unityCallbackService, int cullSize, bool dontDestroyOnLoad = true) : base(gameObjectHandle, unityCallbackService, cullSize, dontDestroyOnLoad)
		{
		}

		protected override IPoolableObject InstantiateNewPoolableObject()
		{
			// Each clone is deactivated right after it is created.
			var clone = GameObject.Instantiate(resourceHandle.Value);
			clone.SetActive(false);
			var poolableObject = clone.GetComponent<IPoolableObject>();
			// The prefab's own IPoolableObject is used when one is found; the fallback component
			// is added only when none exists.
			if (poolableObject == null)
			{
				poolableObject = clone.AddComponent<BasePoolableMonoBehaviour>();
			}
			return poolableObject;
		}
       
	}
}
