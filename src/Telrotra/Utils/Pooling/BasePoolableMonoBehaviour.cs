using System;
using UnityEngine;

namespace Telrotra.Utils.Pooling
{
	/// <summary>
	/// Makes any GameObject poolable: it is active while handed out and inactive while in the
	/// pool, and ReturnToPool asks its pool to take it back.
	/// </summary>
	public class BasePoolableMonoBehaviour : MonoBehaviour, IPoolableObject
	{
		public bool IsInPool { get; private set; }

		public event Action<IPoolableObject> ReturnToPoolHandler;

		/// <summary>
		/// Called before the object is handed out again. A plain GameObject has no state of its
		/// own to reset.
		/// </summary>
		public void Reset()
		{
		}

		public void BecomeActive()
		{
			IsInPool = false;
			gameObject.SetActive(true);
		}

		public void BecomeInactive()
		{
			IsInPool = true;
			gameObject.SetActive(false);
		}

		public void ReturnToPool()
		{
			if (IsInPool)
			{
				return;
			}
			ReturnToPoolHandler?.Invoke(this);
		}

		public void DestroyForever()
		{
			ReturnToPoolHandler = null;
			Destroy(gameObject);
		}
	}
}
