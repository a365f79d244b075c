using System;
using System.Collections.Generic;
using Telrotra.Utils.Services;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Telrotra.Utils.Pooling
{
	/// <summary>
	/// A pool of poolable MonoBehaviours. Get hands out an idle object, or a new one from
	/// InstantiateNewPoolableObject; an object comes back through its ReturnToPool or Return.
	/// Idle objects wait inactive under a GameObject named hierarchyPoolContentsName. Each frame,
	/// idle objects beyond cullSize are destroyed, so a burst does not keep its peak forever.
	/// </summary>
	public abstract class MonoBehaviourObjectPool<T> : IDisposable where T : IPoolableObject
	{
		private readonly ICallbackService callbackService;
		private readonly int cullSize;
		private readonly Stack<T> idle = new Stack<T>();
		private readonly HashSet<IPoolableObject> handedOut = new HashSet<IPoolableObject>();
		private GameObject poolContents;

		protected MonoBehaviourObjectPool(ICallbackService callbackService, int cullSize, string hierarchyPoolContentsName, bool dontDestroyOnLoad)
		{
			this.callbackService = callbackService;
			this.cullSize = cullSize;

			poolContents = new GameObject(hierarchyPoolContentsName);
			if (dontDestroyOnLoad)
			{
				Object.DontDestroyOnLoad(poolContents);
			}

			callbackService.UpdateEvent += Cull;
		}

		protected abstract T InstantiateNewPoolableObject();

		/// <summary>
		/// An idle object, reset and active; a new one when none is idle. Returns null (default)
		/// when a new object could not be made.
		/// </summary>
		public T Get()
		{
			T poolable = default(T);
			while (idle.Count > 0 && poolable == null)
			{
				poolable = idle.Pop();
				// An idle object destroyed from outside is dropped.
				if (poolable is Object unityObject && unityObject == null)
				{
					poolable = default(T);
				}
			}

			if (poolable == null)
			{
				poolable = InstantiateNewPoolableObject();
				if (poolable == null)
				{
					return default(T);
				}
				poolable.ReturnToPoolHandler += OnReturnToPool;
			}

			handedOut.Add(poolable);
			if (poolable is Component component)
			{
				component.transform.SetParent(null, false);
			}
			poolable.Reset();
			poolable.BecomeActive();
			return poolable;
		}

		/// <summary>
		/// Takes back an object this pool handed out; anything else is ignored.
		/// </summary>
		public void Return(T poolable)
		{
			if (poolable == null || !handedOut.Remove(poolable))
			{
				return;
			}

			poolable.BecomeInactive();
			if (poolable is Component component && poolContents != null)
			{
				component.transform.SetParent(poolContents.transform, false);
			}
			idle.Push(poolable);
		}

		public void Dispose()
		{
			callbackService.UpdateEvent -= Cull;

			while (idle.Count > 0)
			{
				DestroyForever(idle.Pop());
			}
			foreach (IPoolableObject poolable in handedOut)
			{
				poolable.ReturnToPoolHandler -= OnReturnToPool;
			}
			handedOut.Clear();

			if (poolContents != null)
			{
				Object.Destroy(poolContents);
			}
			poolContents = null;
		}

		private void OnReturnToPool(IPoolableObject poolable)
		{
			Return((T)poolable);
		}

		private void Cull()
		{
			while (idle.Count > cullSize)
			{
				DestroyForever(idle.Pop());
			}
		}

		private void DestroyForever(T poolable)
		{
			if (poolable is Object unityObject && unityObject == null)
			{
				return;
			}
			poolable.ReturnToPoolHandler -= OnReturnToPool;
			poolable.DestroyForever();
		}
	}
}
