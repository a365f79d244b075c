/*
 * Rule that becomes valid once the actor has stayed in any listed biomechanic state for a duration
 * drawn at activation between minDuration and maxDuration. When inverted, it is valid whenever
 * none of the states is active, with no timing.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
	public class BiomechanicStateDurationRule : Rule
	{
		[SerializeField]
		[ConstantTag(typeof(string), typeof(BiomechanicState))]
		private List<string> states;

		[SerializeField]
		private bool invert;

		[SerializeField]
		private float minDuration;

		[SerializeField]
		private float maxDuration;
		
		private BiomechanicStateInfo biomechanics;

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

				bool validState = false;
				foreach (string state in states)
				{
					validState = validState || biomechanics.IsInState(state);
				}

				// Each read of Valid adds this frame's Time.deltaTime while a state holds and
				// resets the timer to zero when none does, so time advances once per read.
				// Example: a duration of 2.0 at 60 frames per second needs about 120 consecutive
				// reads while in state.
				if (validState)
				{
					elapsedTime += Time.deltaTime;
				}
				else
				{
					elapsedTime = 0f;
				}

				return elapsedTime >= duration;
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

				result += " for [" + minDuration + "-" + maxDuration + "] seconds";
				
				return result;
			}
		}

		public void InjectDependencies(BiomechanicStateInfo biomechanics)
		{
			this.biomechanics = biomechanics;
		}

		private float duration;
		private float elapsedTime;

		public override void OnActivate()
		{
			base.OnActivate();

			duration = UnityEngine.Random.Range(minDuration, maxDuration);
		}
	}
}
