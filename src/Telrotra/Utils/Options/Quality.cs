/*
 * Saved option holding the name of a Unity quality level, checked against the level names read
 * from QualitySettings when the initial value is loaded.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Data;
using UnityEngine;

namespace Telrotra.Utils.Options
{
	public class Quality : SavedOption<string>, IToggledValueProvider<string>
	{
		public readonly List<string> names = new List<string>();

		public List<string> AllValues { get { return names; } }

		public Quality(IDataContainer data, LocalDataManager localDataManager) : base(data, localDataManager) { }

		/// <summary>
		/// The saved level's index, or the current level with nothing saved.
		/// </summary>
		private int StoredLevel()
		{
			return Exists ? names.IndexOf(data.GetString(Identifier)) : QualitySettings.GetQualityLevel();
		}

		private string LoadLevel()
		{
			var loadedValue = StoredLevel();
			// The level is switched only when the stored one differs from the current one, and
			// then with expensive changes applied.
			if (loadedValue != QualitySettings.GetQualityLevel())
			{
				QualitySettings.SetQualityLevel(loadedValue, true);
			}
			return names[loadedValue];
			
		}

		protected override string GetInitialValue()
		{
			// GetInitialValue runs inside the base constructor, so the names are filled here,
			// before any index lookup.
			names.AddRange(QualitySettings.names);
			return LoadLevel();
		}

		protected override void OnValueChanged(string s)
		{
			// Changes switch the level without expensive changes; ApplyExpensive reapplies the
			// stored level with them.
			var level = names.IndexOf(s);
			if (level < 0)
			{
				// Throwing here stops the Value setter before ValueChangedEvent fires, so an
				// unknown name is never saved.
				throw new Exception("QualitySetting with name " + s + "not found!");
			}
			QualitySettings.SetQualityLevel(level, false);
		}

		public void ApplyExpensive()
		{
			// The stored level is the saved name's index once a change has been saved, or the
			// current level when nothing is saved.
			QualitySettings.SetQualityLevel(StoredLevel(), true);
		}
	}
}
