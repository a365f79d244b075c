/*
 * Sets the application's target frame rate once, on Awake, from the serialized mobile value, which
 * defaults to 30.
 */
using UnityEngine;

namespace Telrotra.Utils.Misc
{
	public class SetTargetFramerate : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("Please note that higher framerates cause more heat and battery usage.")]
		private int mobileTargetFrameRate = 30;
		
		[SerializeField]
		private int standaloneTargetFrameRate = 60;

		protected void Awake()
		{
			Application.targetFrameRate = mobileTargetFrameRate;
		}
	}
}
