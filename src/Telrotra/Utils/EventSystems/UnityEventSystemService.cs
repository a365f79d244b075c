using System;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace Telrotra.Utils.EventSystems
{
	/// <summary>
	/// Holds the EventSystem object its factory creates and makes it the current one. Disposing
	/// the service (the service locator does so when it is disposed) destroys that object.
	/// </summary>
	public class UnityEventSystemService : IService, IDisposable
	{
		private GameObject eventSystemObject;

		public UnityEventSystemService(GameObject eventSystem)
		{
			eventSystemObject = eventSystem;
			EventSystem.current = eventSystem.GetComponent<EventSystem>();
		}

		public void Dispose()
		{
			if (eventSystemObject == null)
			{
				return;
			}

			if (Application.isPlaying) Object.Destroy(eventSystemObject);
			else Object.DestroyImmediate(eventSystemObject);
			eventSystemObject = null;
		}
	}
}
