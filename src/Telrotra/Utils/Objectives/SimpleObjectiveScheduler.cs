/*
 * Hands out a fixed list of specifications all at once when no objectives are active, and numbers
 * them from a given offset. Completion awards the objective, and neither completion nor claim asks
 * for more.
 */
namespace Telrotra.Utils.Objectives
{
    using System.Collections.Generic;
    using System.Linq;

    public class SimpleObjectiveScheduler : IObjectiveScheduler
    {
        private readonly List<ObjectiveSpecification> specifications;

        public SimpleObjectiveScheduler(List<ObjectiveSpecification> specifications, int offsetID)
        {
            this.specifications = specifications;

			for(var i = 0; i < specifications.Count; ++i)
			{
				// The identifiers are written into the caller's specification objects: an offset
				// of 1000 with three specs gives 1000, 1001 and 1002.
				specifications[i].UniqueIdentifier = offsetID + i;
			}
        }

        public void ForceReset()
        {
        }

        public List<ObjectiveSpecification> GetNextObjectives(List<Objective> currentObjectives, List<int> usedIds)
        {
            // The whole list is returned only when the current list is empty. Any active objective
            // gets an empty list, so no new objectives are added until every current one is gone.
            if (currentObjectives.Count == 0)
            {
                return specifications;
            }

            return new List<ObjectiveSpecification>();
        }

        public virtual bool OnObjectiveCompleted(Objective completedObjective)
        {
            completedObjective.Award();
            return false;
        }

        public bool OnObjectiveClaimed(Objective claimedObjective)
        {
            return false;
        }

        public IEnumerable<ObjectiveSpecification> EnumerateAllSpecifications()
        {
            return specifications;
        }

        public ObjectiveSpecification GetSpecificationForObjective(int identifier)
        {
            // Returns null when no specification has that identifier.
            return EnumerateAllSpecifications().Where(a => a.UniqueIdentifier == identifier).FirstOrDefault();
        }
    }
}
