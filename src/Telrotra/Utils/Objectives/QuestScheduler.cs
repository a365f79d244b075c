/*
 * Hands out quest objectives drawn at random from a JSON list of specifications, topping the
 * current objectives up to maxQuests. A specification qualifies only when no current objective has
 * its objective type and its optional nested Validator, found and created by reflection, reports
 * it as valid.
 */
namespace Telrotra.Utils.Objectives
{
    using System.Collections.Generic;
    using System.Linq;

    using Telrotra.Utils.Extensions;
    using Telrotra.Utils.Misc;
    using Telrotra.Utils.Parsing.JSON;
    using Telrotra.Utils.Reflection;

    using UnityEngine;

    public class QuestScheduler : IObjectiveScheduler
    {
        private readonly int maxQuests;
        private List<ObjectiveSpecification> specifications;

        public QuestScheduler(int maxQuests, string specifications)
        {
            this.specifications = BuildSpecifications(specifications);
            this.maxQuests = maxQuests;
        }

        private List<ObjectiveSpecification> BuildSpecifications(string specifications)
        {
            return JSON.ToObject<QuestObjectiveSpecifications>(specifications).data;
        }

        public List<ObjectiveSpecification> GetNextObjectives(List<Objective> currentObjectives, List<int> claimedIds)
        {
            var candidateObjectives = new List<ObjectiveSpecification>();
            // Runs once per free slot: with maxQuests 3 and one current objective it makes two
            // draws. When current objectives already reach the limit, the result is empty.
            for (int i = currentObjectives.Count; i < maxQuests; ++i)
            {
                // The lazy sequence runs again on each Count and each Random call, so Validate
                // runs on every pass. It filters against current objectives only, not against the
                // candidates already drawn in this loop.
                var enumberable = EnumerateUnusedObjectives(currentObjectives, specifications);
                if (enumberable.Count() > 0)
                {
                    candidateObjectives.Add(enumberable.Random());
                }
            }

            return candidateObjectives;
        }

        public bool OnObjectiveCompleted(Objective completedObjective)
        {
            return false;
        }

        public bool OnObjectiveClaimed(Objective claimedObjective)
        {
            return true;
        }

        public void ForceReset()
        {
        }

        public IEnumerable<ObjectiveSpecification> EnumerateAllSpecifications()
        {
            return specifications;
        }

        public ObjectiveSpecification GetSpecificationForObjective(int identifier)
        {
            // Linear search that returns null when no specification has that identifier.
            foreach (var obj in specifications)
            {
                if (obj.UniqueIdentifier == identifier)
                {
                    return obj;
                }
            }

            return null;
        }

        protected IEnumerable<ObjectiveSpecification> EnumerateUnusedObjectives(List<Objective> currentObjectives, List<ObjectiveSpecification> specifications)
        {
            // A JSON payload without a data list yields no candidates instead of throwing.
            if (specifications == null)
            {
                yield break;
            }

            foreach (var objSpec in specifications)
            {
                bool objFound = false;
                foreach (var currObj in currentObjectives)
                {
                    // Matching uses the exact runtime type, so an objective of a derived type does
                    // not block a specification for its base type.
                    if (currObj.GetType() == objSpec.Objective)
                    {
                        objFound = true;
                        break;
                    }
                }

                if (!objFound && Validate(objSpec))
                {
                    yield return objSpec;
                }
            }
        }

        private bool Validate(ObjectiveSpecification spec)
        {
            // Reflection names a nested type as the outer full name joined with "+". A
            // specification whose objective class has no nested Validator is always accepted.
            string validatorClass = spec.Objective.FullName + "+Validator";
            if (Reflect.TypeExists(validatorClass))
            {
                return ((IValidator)Reflect.Instantiate(validatorClass)).IsValid;
            }

            return true;
        }

        [System.Serializable]
        private class QuestObjectiveSpecifications
        {
            [UnityEngine.SerializeField]
            public List<ObjectiveSpecification> data;
        }
    }
}
