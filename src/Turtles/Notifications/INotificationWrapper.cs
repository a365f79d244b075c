/*
 * Declares a platform notification wrapper: authorization completes through a callback, scheduling
 * returns a string notification ID, and cancel calls take that ID and report success as a bool.
 */
namespace Turtles.Notifications {

	/// <summary>
	/// Interface for notification wrapper.
	/// </summary>
	public interface INotificationWrapper {

		bool Authorized { get; }

		string ScheduleNotification(LocalNotification notification);
		bool CancelNotification(string notificationID);
		bool CancelAllNotifications();
		bool CancelAllScheduledNotifications();
		void Authorize(LocalNotificationService.AuthorizationDelegate onCompletedCallback);
	}
}
