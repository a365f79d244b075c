/*
 * Rule that tests the actor's current biomechanic states against a configured list. When inverted
 * it needs none of them; with exclusively set it needs the active set to equal the list; otherwise
 * it needs any one of them.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Attributes;
using UnityEngine;
using Telrotra.Utils.NodeCore;

namespace Telrotra.Utils.Actors
{
	public class BiomechanicStateRule : Rule
	{
		[SerializeField]
		[ConstantTag(typeof(string), typeof(BiomechanicState))]
		private List<string> states;
		
		[SerializeField]
		private bool invert;

		[SerializeField]
		private bool exclusively;
		
		/// <summary>
		/// Protected so a subclass such as BiomechanicStateOfTargetRule can point it at another
		/// actor's info before Valid runs.
		/// </summary>
		protected BiomechanicStateInfo biomechanics;
		
		public override bool Valid
		{
			get
			{
				if (invert)
				{
					foreach (string state in states)
					{
						if (biomechanics.IsInState(state))
						{
							return false;
						}
					}

					return true;
				}

				if (exclusively)
				{
					// The two passes together test set equality. The list [A,B] passes with active
					// {A,B} but fails with {A} or {A,B,C}; an empty list passes only when no state
					// is active.
					bool validState = true;
					foreach (string state in biomechanics.CurrentStates)
					{
						validState = validState && states.Contains(state);
					}

					foreach (string state in states)
					{
						validState = validState && biomechanics.IsInState(state);
					}

					return validState;
				}

				bool validState2 = false;
				foreach (string state in states)
				{
					validState2 = validState2 || biomechanics.IsInState(state);
				}

				return validState2;
			}
		}
		
		public override string DisplayName
		{
			get
			{
				if (states.Count == 0)
				{
					return "<NOT CONFIGURED>";
				}

				var result = invert
					? "Not In"
					: "In";

				for (int i = 0; i < states.Count; i++)
				{
					result += (i > 0
						? invert
							? " and "
							: " or "
						: " ") + states[i];
				}

				return result;
			}
		}

		public void InjectDependencies(BiomechanicStateInfo biomechanics)
		{
			this.biomechanics = biomechanics;
		}
	}
}
