/*
 * When dependencies are injected, decides how animation root motion moves the actor. If the
 * animator wrapper reports root motion, an applier added to the graphic drives either the
 * navigator's NavMeshAgent or, without a navigator, the root transform. Setting disableRootMotion
 * then switches off the wrapper's flag.
 */
using Telrotra.Utils.Animations;
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
	public class RootMotionConstructor : Constructor
	{
		[SerializeField]
		private bool disableRootMotion;

		#region Private methods

		public void InjectDependencies([InjectionIdentifier("GRAPHIC")] GameObject graphic, [InjectionIdentifier("ROOT_GAMEOBJECT")] GameObject root, Navigator navMeshAgent, AnimatorWrapper animatorWrapper)
		{
			SetupRootMotion(graphic, root, navMeshAgent, animatorWrapper);
		}

		/// <summary>
		/// This method sets up the root motion behavior during runtime.
		/// </summary>
		private void SetupRootMotion(GameObject graphic, GameObject root, Navigator navigator, AnimatorWrapper animatorWrapper)
		{
			if (animatorWrapper != null)
			{
				if (animatorWrapper.HasRootMotion)
				{
					if (navigator != null)
					{
						// A navigator takes precedence, so an agent-driven actor never gets the
						// transform applier.
						graphic.AddComponent<NavMeshAgentRootMotionApplier>().Initialize(animatorWrapper, navigator.NavMeshAgent, true, true);
					}
					else
					{
						graphic.AddComponent<TransformRootMotionApplier>().Initialize(animatorWrapper, root.transform, true, true);
					}
				}

				// This is checked after the applier is added, so with disableRootMotion set an
				// applier can be attached while the wrapper's flag ends up false.
				if (disableRootMotion)
				{
					animatorWrapper.HasRootMotion = false;
				}
			}
		}

		#endregion
	}
}
