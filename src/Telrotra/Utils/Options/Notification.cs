/*
 * Base for saved notification toggles: each reads a stored integer where nonzero means on,
 * defaults to enabled, and has no change side effect.
 */
using System;
using Telrotra.Utils.Data;

namespace Telrotra.Utils.Options
{
	[Serializable]
	public abstract class Notification : SavedOption<bool>
	{
		public Notification(IDataContainer data, LocalDataManager localDataManager) : base(data, localDataManager) {}

		protected override bool GetInitialValue()
		{
			return data.GetInt(Identifier, 1) != 0;
		}

		protected override void OnValueChanged(bool b) {}
	}
}
