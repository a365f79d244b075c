using System;
using System.Collections.Generic;

namespace Telrotra.Utils.Objectives {

	/// <summary>
	/// Interface for objective collections. Responsible for holding a collection of objectives, and determining what happens when key Objective events occur, such as completion or claiming.
	/// </summary>
	/// <remarks>
	/// See ObjectiveCollection for a simple implementation.
	/// </remarks>
	public interface IObjectiveCollection {

		IEnumerable<Objective> CurrentObjectives { get; }
		IObjectiveScheduler CurrentScheduler { get; }

		/// <summary>
		/// Completion and claiming are separate steps; an objective is completed before it is
		/// claimed.
		/// </summary>
		event Action<Objective> ObjectiveCompletedEvent;
		event Action<Objective> ObjectiveClaimedEvent;
		event Action<Objective> ObjectiveCreatedEvent;
		/// <summary>
		/// The float is the progress value.
		/// </summary>
		event Action<Objective, float> ObjectiveProgressEvent;

		void ForceReset();
		/// <summary>
		/// Stops progress tracking without clearing objectives; ResumeTracking restarts it.
		/// </summary>
		void StopTracking();
		void ResumeTracking();
		void Save();
	}
}
