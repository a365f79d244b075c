/*
 * Entity component that registers under the BILLBOARD_UI tag and, on request, turns its child
 * canvas to face away from a given player actor.
 */
using Telrotra.Utils.Actors;
using Telrotra.Utils.Entities;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
	public class BillboardBehaviour : MonoBehaviourEntity
	{
		private PlayerCameraService playerCameraService;

		protected override void Awake()
		{
			base.Awake();
	
			var serviceLocator = GlobalServiceLocator.Instance;
			playerCameraService = serviceLocator.Get<PlayerCameraService>();
			InitializeEntity(serviceLocator.Get<EntityDatabase>(), new string[] { "BILLBOARD_UI" });
		}
	
		public void InitializeWolrdspaceUI(Actor playerActor)
		{
			Canvas canvas = GetComponentInChildren<Canvas>(true);
	
			playerCameraService.InitialiseSpaceUI(canvas);
	
			// Projecting the player-to-canvas direction onto the canvas's up plane drops the
			// vertical part, so the canvas only yaws to point its forward axis away from the
			// player.
			canvas.transform.LookAt(
				canvas.transform.position + 
				Vector3.ProjectOnPlane(
					canvas.transform.position - playerActor.Position, 
					canvas.transform.up).normalized, 
				Vector3.up);
		}
	}
}
