/*
 * A sealed State, built from an IState or a StateData, that creates its StateAction instances from
 * the action templates in Data. The list is built on the first GetOrCreateActions call and then
 * returned as is.
 */
using System.Collections.Generic;
using UnityEngine;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Serialization;

namespace Telrotra.Utils.NodeCore
{
    public sealed class RunTimeState : State
    {
        private List<StateAction> actions;

        public RunTimeState(IState state) : base(state)
        {
        }

        public RunTimeState(StateData data) : base(data)
        {
        }

        public IEnumerable<StateAction> GetOrCreateActions(IEnumerable<StateActionTemplate> overrides)
        {
            // Once built, the cached list is returned and any overrides passed on later calls are
            // ignored.
            if (actions != null)
            {
                return actions;
            }

            actions = new List<StateAction>();
            for (var a = 0; a < Data.Actions.Count; a++)
            {
                // Copies the overrides into a new list for each action. A null overrides argument
                // is passed through as null.
                var actionOverride = SerializedClassHelper.FindOverride(overrides == null ? null : new List<StateActionTemplate>(overrides), Data.Actions[a]);

                StateAction action = Data.Actions[a].Instantiate();

                // A template that instantiates to null is logged and skipped, so the list can hold
                // fewer entries than Data.Actions.
                if (action != null)
                {
                    action.SetStateName(Name);
                    actions.Add(action);
                }
                else
                {
                    LogUtil.Error(
                        "[Flow]",
                        this,
                        $"Null action defined in state: {Name} Layer: {Name} Type: {actionOverride.DataType} ID: {actionOverride.Identifier}",
                        null
                    );
                }
            }

            return actions;
        }
    }
}
