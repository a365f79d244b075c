/*
 * A state action that advances the flow once the player has turned the camera far enough. It
 * records the camera rotation when the state starts and tracks the largest angle away from it on
 * each update. It sends a next event when the minimum wait has elapsed and that angle exceeds the
 * required one.
 */
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.TimeKeeping;
using UnityEngine;

namespace Turtles
{
	public class Nuf360TutorialAction : StateAction
	{
		[SerializeField]
		private float minimalWaitingTime = 5f;
		[SerializeField]
		private float minimalRequiredAngle;

		private Timer t;
		private PlayerCameraService playerCameraService;
		private IEventDispatcher communicationChannel;
		private Quaternion initialRotation;
		private float biggestAngle;

		public void InjectDependencies(PlayerCameraService playerCameraService, IEventDispatcher communicationChannel)
		{
			this.playerCameraService = playerCameraService;
			this.communicationChannel = communicationChannel;
		}

		protected override void OnStateStarted()
		{
			base.OnStateStarted();
			this.t = new Timer(this.minimalWaitingTime);
			this.initialRotation = this.playerCameraService.CameraRotation;
		}

		protected override void OnStateUpdate()
		{
			base.OnStateUpdate();
			// The angle is rounded to whole degrees and kept under 180. For example, 92.6 becomes
			// 93, while 179.6 rounds to 180 and becomes 0.
			int num = Mathf.RoundToInt(Quaternion.Angle(this.playerCameraService.CameraRotation, this.initialRotation)) % 180;
			this.biggestAngle = Mathf.Max(this.biggestAngle, num);
			if (this.t.expired && this.biggestAngle > this.minimalRequiredAngle)
			{
				this.communicationChannel.Invoke(new NextEvent());
			}
		}
	}
}
