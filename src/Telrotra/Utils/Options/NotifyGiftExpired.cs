using Telrotra.Utils.Data;

namespace Telrotra.Utils.Options
{
	/// <summary>
	/// Notification toggle for expired gifts, enabled by default through Notification's loading
	/// rule.
	/// </summary>
	public class NotifyGiftExpired : Notification
	{
		public NotifyGiftExpired(IDataContainer data, LocalDataManager localDataManager) : base(data, localDataManager) {}
	}
}
