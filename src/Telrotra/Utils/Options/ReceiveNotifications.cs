/*
 * Saved toggle for receiving notifications, stored as an integer where nonzero means on, enabled
 * when nothing is stored.
 */
using Telrotra.Utils.Data;

namespace Telrotra.Utils.Options
{
	public class ReceiveNotifications : SavedOption<bool>
	{
		public ReceiveNotifications(IDataContainer data, LocalDataManager localDataManager) : base(data, localDataManager) {}

		protected override bool GetInitialValue()
		{
			return data.GetInt(Identifier, 1) != 0;
		}

		protected override void OnValueChanged(bool b) {}
	}
}
