using System;

namespace Turtles {

	/// <summary>
	/// Interface for level data. Common data is described in this interface,
	/// such as target scores and level unique id.
	/// </summary>
	public interface IChallengeLevelData {
		Guid   GUID          { get; }
		/// <summary>
		/// Star thresholds are expected to rise from one to three stars.
		/// </summary>
		int    OneStarScore  { get; }
		int    TwoStarsScore { get; }
		int    ThreeStarsScore { get; }
		string Name          { get; }
	}
}
