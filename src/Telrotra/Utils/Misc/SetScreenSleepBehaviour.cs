/*
 * On Awake, sets the device screen sleep timeout to the value chosen in the Inspector.
 */
using UnityEngine;

namespace Telrotra.Utils.Misc
{
	public class SetScreenSleepBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Values equal Unity's SleepTimeout constants, so the int cast passes them through.
		/// </summary>
		public enum SleepTimeOutSetting
		{
			NeverSleep = SleepTimeout.NeverSleep,
			SystemSetting = SleepTimeout.SystemSetting,
		}

		[SerializeField]
		private SleepTimeOutSetting sleepTimeout = SleepTimeOutSetting.NeverSleep;

		protected void Awake()
		{
			Screen.sleepTimeout = (int)sleepTimeout;
		}
	}
}
