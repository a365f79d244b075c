using System.Collections.Generic;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Tracking {

	/// <summary>
	/// Gives old and new values, so listeners can compute the change.
	/// </summary>
	public delegate void StatChangedHandler( string id, string type, float oldAmount, float newAmount );

	/// <summary>
	/// Interface for stat loggers. Responsible for holding a dictionary of stats to log at runtime.
	/// </summary>
	public interface IStatLogger : IService
	{
		event StatChangedHandler StatChangedEvent;

		/// <summary>
		/// By default adds 1 to the stat; with isNewValue set, change replaces the value instead.
		/// Stats are keyed by id and type together.
		/// </summary>
		void Log( string id, string type = "None", float change = 1.0f, bool isNewValue = false );
		float GetStat( string id, string type = "None" );

		Dictionary<string,float> GetStatsOfType( string type );
		/// <summary>
		/// Sum of every stat of the type, for example 2, 3 and 5 give 10.
		/// </summary>
		float GetTotalForStatsOfType( string type );

		void ResetStat( string id, string type = "None" );
		void ResetAllStatsOfType( string type );
		/// <summary>
		/// Logged changes stay in memory until saved.
		/// </summary>
		void Save();
	}
}
