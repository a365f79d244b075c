/*
 * Saved shadows toggle, on by default; a change writes the value into the option's container
 * before the base class saves it.
 */
using Telrotra.Utils.Data;
using UnityEngine;

namespace Telrotra.Utils.Options
{
	public class Shadows : SavedOption<bool>
	{
		private Light currentLight;

		public Shadows(IDataContainer data, LocalDataManager localDataManager) : base(data, localDataManager) {}

		protected override bool GetInitialValue()
		{
			return data.GetBool(Identifier, true);
		}

		protected override void OnValueChanged(bool b)
		{
			data.Set<bool>(Identifier, b);
		}
	}
}
