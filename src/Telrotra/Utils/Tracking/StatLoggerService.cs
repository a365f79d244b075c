using System.Collections.Generic;
using Telrotra.Utils.Data;

namespace Telrotra.Utils.Tracking
{
	/// <summary>
	/// Keeps the stats in its packet, one container per stat type holding each stat id's amount. Changes are
	/// written to disk when Save is called.
	/// </summary>
	public class StatLoggerService : IStatLogger
	{
		public event StatChangedHandler StatChangedEvent = delegate { };

		private readonly DataPacket statsData;
		private readonly LocalDataManager localDataManager;

		public StatLoggerService(DataPacket statsData, LocalDataManager localDataManager)
		{
			this.statsData = statsData;
			this.localDataManager = localDataManager;
		}

		public void Log(string id, string type = "None", float change = 1.0f, bool isNewValue = false)
		{
			float oldAmount = GetStat(id, type);
			float newAmount = isNewValue ? change : oldAmount + change;
			statsData.GetDataContainer(type).Set(id, newAmount);
			StatChangedEvent(id, type, oldAmount, newAmount);
		}

		/// <summary>
		/// A stat never logged reads 0.
		/// </summary>
		public float GetStat(string id, string type = "None")
		{
			DataContainer stats = statsData.GetDataContainer(type, null, false);
			return stats == null ? 0f : stats.GetFloat(id, 0f);
		}

		public Dictionary<string, float> GetStatsOfType(string type)
		{
			var result = new Dictionary<string, float>();
			DataContainer stats = statsData.GetDataContainer(type, null, false);
			if (stats != null)
			{
				foreach (string id in stats.GetKeys())
				{
					result.Add(id, stats.GetFloat(id, 0f));
				}
			}
			return result;
		}

		public float GetTotalForStatsOfType(string type)
		{
			float total = 0f;
			foreach (float amount in GetStatsOfType(type).Values)
			{
				total += amount;
			}
			return total;
		}

		/// <summary>
		/// The stat is removed, so it reads 0 again.
		/// </summary>
		public void ResetStat(string id, string type = "None")
		{
			DataContainer stats = statsData.GetDataContainer(type, null, false);
			if (stats == null || !stats.ContainsKey(id))
			{
				return;
			}
			float oldAmount = stats.GetFloat(id, 0f);
			stats.RemoveKey(id);
			StatChangedEvent(id, type, oldAmount, 0f);
		}

		public void ResetAllStatsOfType(string type)
		{
			foreach (string id in GetStatsOfType(type).Keys)
			{
				ResetStat(id, type);
			}
		}

		public void Save()
		{
			localDataManager.Save(statsData);
		}
	}
}
