/*
 * Saved Y-axis inversion toggle, read from a stored integer where nonzero means true, defaulting
 * to false.
 */
using Telrotra.Utils.Data;

namespace Telrotra.Utils.Options
{
	public class InvertY : SavedOption<bool>
	{
		public InvertY(IDataContainer data, LocalDataManager localDataManager) : base(data, localDataManager) {}

		protected override bool GetInitialValue()
		{
			return data.GetInt(Identifier, 0) != 0;
		}

		protected override void OnValueChanged(bool b) {}
	}
}
