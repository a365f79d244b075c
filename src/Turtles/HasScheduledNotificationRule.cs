/*
 * A node rule that is valid when the presence of a scheduled notification matches the wanted
 * value. With invert false it requires one, and with invert true it requires none.
 */
using Turtles.Notifications;
using UnityEngine;

namespace Turtles
{
	public class HasScheduledNotificationRule : Telrotra.Utils.NodeCore.Rule
	{
		[SerializeField]
		private bool invert;

		private LocalNotificationService localNotificationService;

		public override bool Valid
		{
			get
			{
				return this.localNotificationService.HasScheduledNotification == !invert;
			}
		}

		public void InjectDependencies(LocalNotificationService localNotificationService)
		{
			this.localNotificationService = localNotificationService;
		}
	}
}
