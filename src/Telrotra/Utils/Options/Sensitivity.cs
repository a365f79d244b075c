/*
 * Saved sensitivity option in 0..1, defaulting to 0.5 and clamping loaded values into that range.
 */
using Telrotra.Utils.Data;
using UnityEngine;

namespace Telrotra.Utils.Options
{
	public class Sensitivity : SavedOption<float>, IRangedValueProvider<float>
	{
		public float Min
		{
			get { return 0f; }
		}

		public float Max
		{
			get { return 1f; }
		}

		public Sensitivity(IDataContainer data, LocalDataManager localDataManager) : base(data, localDataManager) { }

		protected override float GetInitialValue()
		{
			return Mathf.Clamp01(data.GetFloat(Identifier, 0.5f));
		}

		protected override void OnValueChanged(float f)
		{
			// When clamping changes the number, e.g. 1.4 becomes 1, the setter runs once more and
			// then stops, because the value is already 1.
			Value = Mathf.Clamp01(f);
		}
	}
}
