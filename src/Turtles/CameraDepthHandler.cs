/*
 * Sets the assigned camera's depth to the configured value at Start and, when forceInLateUpdate is
 * on, again every LateUpdate, which overrides any change made earlier in the frame.
 */
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
	public class CameraDepthHandler : MonoBehaviour
	{
		[SerializeField]
		private Camera camera;

		[SerializeField]
		private float depth;

		[SerializeField]
		private bool forceInLateUpdate;

		protected void Start()
		{
			if (camera != null)
			{
				camera.depth = depth;
			}
		}

		protected void LateUpdate()
		{
			if (forceInLateUpdate && camera != null)
			{
				camera.depth = depth;
			}    
		}
	}
}
