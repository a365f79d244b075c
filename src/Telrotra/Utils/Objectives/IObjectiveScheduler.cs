using System.Collections.Generic;

namespace Telrotra.Utils.Objectives {

	/// <summary>
	/// Interface for objective schedulers, responsible for handling shifting through objectives given current progress.
	/// </summary>
	public interface IObjectiveScheduler {

		/// <summary>
		/// Claimed IDs let the scheduler avoid handing out objectives that are already claimed.
		/// </summary>
		List<ObjectiveSpecification> GetNextObjectives(List<Objective> currentObjectives, List<int> claimedIds);
		/// <summary>
		/// The boolean result tells the caller whether the objective list changed.
		/// </summary>
		bool OnObjectiveClaimed(Objective claimedObjective);
		bool OnObjectiveCompleted(Objective completedObjective);
		void ForceReset();
		IEnumerable<ObjectiveSpecification> EnumerateAllSpecifications();
		ObjectiveSpecification GetSpecificationForObjective(int uniqueIdentifier);
	}
}
