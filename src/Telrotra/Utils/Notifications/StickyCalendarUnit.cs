namespace Telrotra.Utils.Notifications {

	/// <summary>
	/// Enumerator for different calendar units that notifications can be scheduled at.
	/// </summary>
	public enum StickyCalendarUnit {
		/// <summary>
		/// None means the notification does not repeat on a calendar unit.
		/// </summary>
		None,
		Second,
		Minute,
		Hour,
		Day,
		Week,
		Month,
		Year
	}
}
