/*
 * Adds a NavMeshAgent through the base component constructor and copies every inspector setting
 * onto it. It then wraps the agent in a Navigator, enables or disables the agent according to
 * enableOnConstruct, and binds that Navigator in the injector. Bindings reports this extra
 * Navigator entry together with the base class's entries.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Injection;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.AI;

namespace Telrotra.Utils.Actors
{
	public class NavMeshAgentComponentConstructor : ComponentConstructor<NavMeshAgent>
	{
		#region Inspector-serialized properties

		[SerializeField, NavMeshAgentTypeDropdown()]
		private int agentTypeID;
		[SerializeField]
		private float baseOffset;
		/// <summary>
		/// Speed, angular speed, acceleration, stopping distance, radius and height are stored as
		/// integers. The float agent properties they are copied to can therefore only take whole
		/// values from the inspector.
		/// </summary>
		[SerializeField]
		private int speed;
		[SerializeField]
		private int angularSpeed;
		[SerializeField]
		private int acceleration;
		[SerializeField]
		private int stoppingDistance;
		[SerializeField]
		private bool autoBraking;
		[SerializeField]
		private int radius = 1;
		[SerializeField]
		private int height = 2;
		[SerializeField]
		private ObstacleAvoidanceType obstacleAvoidanceType;
		[SerializeField]
		private int avoidancePriority;
		[SerializeField]
		private bool autoTraverseOffMeshLink;
		[SerializeField]
		private bool autoRepath;
		[SerializeField, NavMeshAgentAreaMaskDropdown()]
		private int areaMask;
		[SerializeField]
		private bool enableOnConstruct;

		#endregion

		public override List<KeyValuePair<Type, string>> Bindings
		{
			get
			{
				List<KeyValuePair<Type, string>> list = base.Bindings;
				// The Navigator entry uses an empty identifier, while Construct binds it without
				// one.
				list.Add(new KeyValuePair<Type, string>(typeof(Navigator), ""));

				return list;
			}
		}

		#region Protected methods

		protected override void Construct(IDependencyInjector dependencyInjector)
		{
			var navMeshAgent = AddComponent(dependencyInjector);
			navMeshAgent.agentTypeID = agentTypeID;
			navMeshAgent.baseOffset = baseOffset;
			navMeshAgent.speed = speed;
			navMeshAgent.angularSpeed = angularSpeed;
			navMeshAgent.acceleration = acceleration;
			navMeshAgent.stoppingDistance = stoppingDistance;
			navMeshAgent.autoBraking = autoBraking;
			navMeshAgent.radius = radius;
			navMeshAgent.height = height;
			navMeshAgent.obstacleAvoidanceType = obstacleAvoidanceType;
			navMeshAgent.avoidancePriority = avoidancePriority;
			navMeshAgent.autoTraverseOffMeshLink = autoTraverseOffMeshLink;
			navMeshAgent.autoRepath = autoRepath;
			navMeshAgent.areaMask = areaMask;

			var navigator = new Navigator(navMeshAgent);
			// The enabled state is set only after every property has been copied onto the agent.
			navigator.NavMeshAgent.enabled = enableOnConstruct;

			dependencyInjector.Bind<Navigator>().ToInstance(navigator);
		}

		#endregion
	}
}
