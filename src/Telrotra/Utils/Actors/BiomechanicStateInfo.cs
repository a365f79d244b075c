/*
 * Mirrors a BiomechanicStateHandler's enter and exit events into a set of currently active state
 * names, answers membership queries over that set, and re-raises the events to its own listeners.
 * InjectDependencies creates the set and subscribes, so every query needs it to have run first.
 * Dispose unsubscribes and empties the set.
 */
using System;
using System.Collections.Generic;

namespace Telrotra.Utils.Actors
{
	/// <summary>
	/// <see cref="Info"/> for tracking a given <see cref="Actor"/>'s biomechanic states.
	/// </summary>
	public class BiomechanicStateInfo : Info, IDisposable
	{
		private BiomechanicStateHandler biomechanics;
		private HashSet<string> states;
		public IEnumerable<string> CurrentStates => states;

		private string lastEnteredState;

		public event Action<string> OnStateEntered = delegate { };
		public event Action<string> OnStateExited = delegate { };

		public void InjectDependencies(BiomechanicStateHandler biomechanics)
		{
			states = new HashSet<string>();
			biomechanics.BiomechanicStateEnteredEvent += BiomechanicStateEnteredEvent;
			biomechanics.BiomechanicStateExitedEvent += BiomechanicStateExitedEvent;
			this.biomechanics = biomechanics;
		}
		
		public bool IsInState(string state)
		{
			return states.Contains(state);
		}

		public bool IsInAnyOfStates(params string[] statesParam)
		{
			foreach(string state in statesParam)
			{
				if (states.Contains(state)) return true;
			}
			return false;
		}
		
		/// <summary>
		/// Ordinal, case-sensitive substring match: "Run" matches "WallRun" but not "run".
		/// </summary>
		public bool IsInStateContaining(string partialStateString)
		{
			foreach (string entry in states)
			{
				if (entry.Contains(partialStateString)) return true;
			}
			return false;
		}

		public bool IsExclusivelyInState(string state)
		{
			return states.Contains(state) && states.Count == 1;
		}

		public bool IsExclusivelyInStates(string[] statesParam)
		{
			foreach (string state in statesParam)
			{
				if (!states.Contains(state)) return false;
			}

			// Duplicates in the argument fail the count check: {"A","A"} against the set {A} gives
			// 1 != 2, so the result is false.
			return states.Count == statesParam.Length;
		}
		
		public bool IsInexclusivelyInState(string state)
		{
			return states.Contains(state) && states.Count > 1;
		}
		
		public bool IsInMultipleStates(string stateA, string stateB)
		{
			return states.Contains(stateA) && states.Contains(stateB);
		}
		
		public string LastEnteredState()
		{
			return lastEnteredState;
		}

		public void Dispose()
		{
			biomechanics.BiomechanicStateEnteredEvent -= BiomechanicStateEnteredEvent;
			biomechanics.BiomechanicStateExitedEvent -= BiomechanicStateExitedEvent;
			states.Clear();
		}

		/// <summary>
		/// Exiting a state that is not in the set removes nothing but still raises OnStateExited.
		/// lastEnteredState keeps its value after that state exits.
		/// </summary>
		private void BiomechanicStateExitedEvent(string state)
		{
			states.Remove(state);
			OnStateExited?.Invoke(state);
		}

		private void BiomechanicStateEnteredEvent(string state)
		{
			// A repeated enter leaves the set unchanged but still updates lastEnteredState and
			// raises OnStateEntered.
			lastEnteredState = state;
			states.Add(state);
			OnStateEntered?.Invoke(state);
		}
	}
}
