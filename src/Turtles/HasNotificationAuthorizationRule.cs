/*
 * A node rule that is valid when the notification service's authorization flag matches the wanted
 * value. With invert false it requires authorization, and with invert true it requires its
 * absence.
 */
using Turtles.Notifications;
using UnityEngine;

namespace Turtles
{
	public class HasNotificationAuthorizationRule : Telrotra.Utils.NodeCore.Rule
	{
		[SerializeField]
		private bool invert;
		
		private LocalNotificationService localNotificationService;

		public override bool Valid
		{
			get
			{
				return this.localNotificationService.Authorized == !invert;
			}
		}

		public void InjectDependencies(LocalNotificationService localNotificationService)
		{
			this.localNotificationService = localNotificationService;
		}
	}
}
