/*
 * Records a newest-first log of an actor's activity for inspection: brain layer state starts and
 * stops, changes in the biomechanic state set, history events with a stack trace or supplied
 * metadata, and the type name of any other dispatched message. SetDependencies stores the
 * collaborators and subscribes to the event channel and the biomechanics. Start then subscribes to
 * the brain's activator, so SetDependencies must run before Start for brain states to be logged.
 * Every entry goes through Add, which prepends it to History, and OnDestroy removes each
 * subscription that was made.
 */
using System.Collections.Generic;
using System.Linq;
using Telrotra.Utils.Animations;
using Telrotra.Utils.AI;
using Telrotra.Utils.Events;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;
using Telrotra.Utils.TimeKeeping;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
    public class ActorStateHistoryVisualizer : MonoBehaviour
    {
        /// <summary>
        /// Newest entry first, because Add uses AddFirst; nothing in this class ever removes
        /// entries.
        /// </summary>
        public readonly LinkedList<StateInfo> History = new LinkedList<StateInfo>();

        /// <summary>
        /// Scratch buffer for the latest biomechanic state set. It is reused on every update and
        /// compared against the most recent logged biomechanic entry.
        /// </summary>
        private List<string> States = new List<string>();

        private AnimatorWrapper wrapper;
        private Brain brain;
        private BiomechanicStateInfo biomechanics;
        private IEventDispatcher communicationChannel;

        public void SetDependencies(
            AnimatorWrapper wrapper,
            BiomechanicStateInfo biomechanics,
            Brain brain,
            IEventDispatcher communicationChannel)
        {
            // Derives this object's name from the root's name. For example, a root named
            // "Orc[Actor]" gives "Orc[History]", and a root without the tag keeps its name
            // unchanged.
            this.gameObject.name = this.transform.root.name.Replace("[Actor]", "[History]");

            this.brain = brain;
            this.wrapper = wrapper;
            this.biomechanics = biomechanics;
            this.communicationChannel = communicationChannel;

            this.communicationChannel.SubscribeToAnyEvent(GenericEventHandler);

            if (biomechanics != null)
            {
                biomechanics.OnStateEntered += OnBiomechanicUpdate;
                biomechanics.OnStateExited += OnBiomechanicUpdate;
            }
        }

        protected void Start()
        {
            if (brain != null)
            {
                this.brain.Activator.StateStartedEvent += OnStateActivated;
                this.brain.Activator.StateStoppedEvent += OnStateDeactivated;

                // Logs the layer's current state right away, because StateStartedEvent only
                // reports states that start after the subscription.
                this.OnStateActivated(this.brain.Activator, this.brain.Activator.CurrentState);
            }
        }

        protected void OnDestroy()
        {
            if (communicationChannel != null)
            {
                communicationChannel.UnsubscribeToAnyEvent(GenericEventHandler);
            }

            if (biomechanics != null)
            {
                biomechanics.OnStateEntered -= OnBiomechanicUpdate;
                biomechanics.OnStateExited -= OnBiomechanicUpdate;
            }

            if (this.brain != null)
            {
                this.brain.Activator.StateStartedEvent -= OnStateActivated;
                this.brain.Activator.StateStoppedEvent -= OnStateDeactivated;
            }
        }

        private void Set(IEnumerable<string> statesParam)
        {
            this.States.Clear();
            this.States.AddRange(statesParam);

            if (this.ShouldAddStateInfo())
            {
                // ToArray gives the entry its own copy, so the next Clear of States does not
                // change entries already logged.
                this.Add(ActorStateHistoryTypes.Biomechanic, this.States.ToArray());
            }
        }

        private void OnBiomechanicUpdate(string state)
        {
            // Both enter and exit rebuild the full current set from biomechanics, so the single
            // state name passed in is ignored.
            this.Set(biomechanics.CurrentStates);
        }

        private void GenericEventHandler(object o)
        {
            if (o is ActorStateHistoryEvent)
            {
                OnHistoryEvent(o as ActorStateHistoryEvent);
            }
            else
            {
                // Any message that is not a history event is logged only by its full type name.
                this.Add(ActorStateHistoryTypes.Communication, new[]{ $"Message: {o.GetType().FullName}" });
            }
        }

        private void OnHistoryEvent(ActorStateHistoryEvent evt)
        {
            string[] stack = evt.MetaDataOverride;
            // With no supplied metadata, captures the current stack trace with one frame per line
            // and drops the first four lines, which are the innermost frames.
            stack = stack ?? StackTraceUtility.ExtractStackTrace().Split('\n').Skip(4).ToArray();

            Add(evt.Type, new[] { evt.LogText }, stack);
        }

        private void OnStateActivated(ILayerActivator activator, IState state)
        {
            this.Add(ActorStateHistoryTypes.Brain, new[] { $"Activate State: {activator.Name} : {state.Name}"});
        }

        private void OnStateDeactivated(ILayerActivator activator, IState state)
        {
            // A null activator or null state produces no entry.
            if (activator != null && state != null)
            {
                this.Add(
                    ActorStateHistoryTypes.Brain,
                    new[] { $"Close State: {activator.Name} : {state.Name}"});
            }
        }

        private void Add(ActorStateHistoryType type, string[] states, string[] metaOverride = null)
        {
            History.AddFirst(new StateInfo(type, FrameTimestamp.Create(), states, wrapper, metaOverride));
        }

        /// <summary>
        /// History is newest first, so the first biomechanic entry found is the latest one. The set
        /// is logged only if it differs from that entry, or if there is none yet. For example, if
        /// the last logged set is ["Idle"], a new ["Idle"] gives false and a new ["Idle","Run"]
        /// gives true.
        /// </summary>
        private bool ShouldAddStateInfo()
        {
            foreach (var state in History)
            {
                if (state.Type.Name == ActorStateHistoryTypes.Biomechanic.Name)
                { 
                    return !this.CheckEqual(this.States.ToArray(), state.States);
                }
            }

            return true;
        }

        /// <summary>
        /// Compares element by element and is sensitive to order, so ["A","B"] and ["B","A"] are
        /// not equal, and arrays of different lengths fail at once.
        /// </summary>
        private bool CheckEqual(string[] a, string[] b)
        {
            if (a.Length != b.Length)
            {
                return false;
            }

            for (int i = 0; i < a.Length; ++i)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
