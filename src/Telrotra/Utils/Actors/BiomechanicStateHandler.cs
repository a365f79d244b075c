using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
	/// <summary>
	/// Reports which biomechanic states (the names in BiomechanicState) the Animator on this object
	/// is in, over all its layers, the state being transitioned to included. After the animator
	/// has updated each frame, a name it has entered is raised with BiomechanicStateEnteredEvent and
	/// a name it has left with BiomechanicStateExitedEvent.
	/// </summary>
	public class BiomechanicStateHandler : MonoBehaviour
	{
		private static string[] stateNames;

		[SerializeField]
		private Animator animatorComponent = default;

		private readonly HashSet<string> currentStates = new HashSet<string>();

		public event Action<string> BiomechanicStateEnteredEvent = s => { };
		public event Action<string> BiomechanicStateExitedEvent = s => { };

		/// <summary>
		/// The public string constants of BiomechanicState.
		/// </summary>
		private static string[] StateNames
		{
			get
			{
				if (stateNames == null)
				{
					var names = new List<string>();
					foreach (FieldInfo constant in typeof(BiomechanicState).GetFields(BindingFlags.Public | BindingFlags.Static))
					{
						if (constant.IsLiteral && constant.FieldType == typeof(string))
						{
							names.Add((string)constant.GetRawConstantValue());
						}
					}
					stateNames = names.ToArray();
				}
				return stateNames;
			}
		}

		public bool IsInState(string state)
		{
			return currentStates.Contains(state);
		}

		protected void Awake()
		{
			if (animatorComponent == null)
			{
				animatorComponent = GetComponent<Animator>();
			}
		}

		protected void LateUpdate()
		{
			var states = new HashSet<string>();
			if (animatorComponent != null && animatorComponent.isActiveAndEnabled && animatorComponent.runtimeAnimatorController != null)
			{
				for (int layer = 0; layer < animatorComponent.layerCount; layer++)
				{
					AddStates(animatorComponent.GetCurrentAnimatorStateInfo(layer), states);
					if (animatorComponent.IsInTransition(layer))
					{
						AddStates(animatorComponent.GetNextAnimatorStateInfo(layer), states);
					}
				}
			}

			foreach (string exited in new List<string>(currentStates))
			{
				if (!states.Contains(exited))
				{
					currentStates.Remove(exited);
					BiomechanicStateExitedEvent(exited);
				}
			}
			foreach (string entered in states)
			{
				if (currentStates.Add(entered))
				{
					BiomechanicStateEnteredEvent(entered);
				}
			}
		}

		private static void AddStates(AnimatorStateInfo info, HashSet<string> states)
		{
			foreach (string name in StateNames)
			{
				if (info.IsName(name))
				{
					states.Add(name);
				}
			}
		}
	}
}
