/*
 * A node rule that is valid when three things hold: authorization has never been requested, it was
 * not declined this session, and either notifications are on hold or the NOTIFICATION_REQUEST
 * state is running.
 */
using Turtles.Notifications;
using Telrotra.Utils.NUF;
using UnityEngine;

namespace Turtles
{
	public class ShowAuthorizationScreenRule : Telrotra.Utils.NodeCore.Rule
	{
		private const string NOTIFICATION_REQUEST = "NOTIFICATION_REQUEST";
		
		private TurtlesNotifications turtlesNotifications;
		private LocalNotificationService localNotificationService;
		private NUFScopedService nufScopedService;

		public override bool Valid
		{
			get
			{
				// Declining on the screen sets the session flag and requesting sets the stored
				// flag, so either choice makes this rule false from then on.
				return !this.turtlesNotifications.RequestedAuthorization && !this.turtlesNotifications.HasDeniedAuthorizationThisSession && (this.localNotificationService.HasNotificationsOnHold || this.nufScopedService.IsRunningState(NOTIFICATION_REQUEST));
			}
		}

		public void InjectDependencies(TurtlesNotifications turtlesNotifications, LocalNotificationService localNotificationService, NUFScopedService nufScopedService)
		{
			this.turtlesNotifications = turtlesNotifications;
			this.localNotificationService = localNotificationService;
			this.nufScopedService = nufScopedService;
		}
	}
}
