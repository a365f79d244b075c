/*
 * Saved gamma option whose stored value stays in 0..1 and drives GammaOverlay.gamma through an
 * inverted mapping, both at load and on each change.
 */
using Telrotra.Utils.Data;
using Telrotra.Utils.Misc;
using UnityEngine;

namespace Telrotra.Utils.Options
{
	public class Gamma : SavedOption<float>, IRangedValueProvider<float>
	{
		public float Min
		{
			get { return 0f; }
		}

		public float Max
		{
			get { return 1f; }
		}

		public Gamma(IDataContainer data, LocalDataManager localDataManager) : base(data, localDataManager) {}

		/// <summary>
		/// Inverts and doubles the slider value: 0 gives 2, 0.5 gives 1, and 1 gives 0, which is
		/// clamped up to 0.1.
		/// </summary>
		private float GammaFrom0To1Range(float range)
		{
			return Mathf.Clamp((1f - range) * 2f, 0.1f, 2f);
		}

		protected override float GetInitialValue()
		{
			if (Exists)
			{
				var loadedValue = data.GetFloat(Identifier, -1f);
				GammaOverlay.gamma = GammaFrom0To1Range(loadedValue);
				return loadedValue;
			}
			else
			{
				// With nothing stored, the midpoint 0.5 is used, giving an overlay gamma of 1.
				GammaOverlay.gamma = GammaFrom0To1Range(0.5f);
				return 0.5f;
			}
		}

		protected override void OnValueChanged(float f)
		{
			GammaOverlay.gamma = GammaFrom0To1Range(f);
		}
	}
}
