/*
 * Re-raises Unity's OnPreCull and OnPostRender camera callbacks as C# events, which start with
 * empty delegates so they fire with no subscribers.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.CameraControl
{
	public class CameraEvents : MonoBehaviour
	{
		public event Action PreCull = delegate {};
		public event Action PostRender = delegate {};

		private void OnPostRender()
		{
			PostRender();
		}

		private void OnPreCull()
		{
			PreCull();
		}
	}
}
