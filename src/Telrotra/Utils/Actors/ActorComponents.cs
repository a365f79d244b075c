/*
 * ActorComponents gives read access to an actor's parts through a mutable creation handle. The
 * handle is kept by reference, not copied, so later changes to it, including HotSwapBrain, show up
 * in every property. Constructors, executors and infos are found by type, and only executors and
 * infos are disposed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

using Telrotra.Utils.AI;
using Telrotra.Utils.Animations;
using Telrotra.Utils.Bones;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Actors
{
	public class ActorComponents : IActorComponents
	{
		public class ActorComponentsCreationHandle
		{
			/// <summary>
			/// These fields are filled by whoever builds the actor. All three lists start empty, so
			/// the lookups return null rather than throwing.
			/// </summary>
			public GameObject Root;
			public GameObject Graphic;
			public NavMeshAgent NavMeshAgent;
			public IActorConfiguration Configuration;
			public IEventDispatcher CommunicationChannel;
			public Brain Brain;
			public List<Constructor> Constructors = new List<Constructor>();
			public List<Executor> Executors = new List<Executor>();
			public List<Info> Infos = new List<Info>();
            public BoneTypeLookup BoneLookup;
            public AnimatorWrapper AnimatorWrapper;
        }

		readonly ActorComponentsCreationHandle handle;

		public ActorComponents(ActorComponentsCreationHandle creationHandle)
		{
			handle = creationHandle;
		}

		/// <summary>
		/// Makes a single pass in list order and returns the first element that is T or a subclass
		/// of T. Unlike Actor, it does not prefer an exact type match.
		/// </summary>
		public T GetConstructor<T>() where T : Constructor
		{
			Type type = typeof(T);
			for (int i = 0; i < handle.Constructors.Count; i++)
			{
				if (type.IsInstanceOfType(handle.Constructors[i]))
				{
					return (T)handle.Constructors[i];
				}
			}

			return null;
		}

		public T GetExecutor<T>() where T : Executor
		{
			Type type = typeof(T);
			for (int i = 0; i < handle.Executors.Count; i++)
			{
				if (type.IsInstanceOfType(handle.Executors[i]))
				{
					return (T)handle.Executors[i];
				}
			}

			return null;
		}

		public T GetInfo<T>() where T : Info
		{
			Type type = typeof(T);
			for (int i = 0; i < handle.Infos.Count; i++)
			{
				if (type.IsInstanceOfType(handle.Infos[i]))
				{
					return (T)handle.Infos[i];
				}
			}

			return null;
		}

		public GameObject Root => handle.Root;
		public GameObject Graphic => handle.Graphic;
		public NavMeshAgent NavMeshAgent => handle.NavMeshAgent;
		public IActorConfiguration Configuration => handle.Configuration;
		public Brain Brain => handle.Brain;

        public BoneTypeLookup BoneLookup => handle.BoneLookup;

		public AnimatorWrapper AnimatorWrapper => handle.AnimatorWrapper;

		public IEventDispatcher CommunicationChannel => handle.CommunicationChannel;

		/// <summary>
		/// Replaces the brain on the shared handle, so the Brain property returns the new one from
		/// then on.
		/// </summary>
		public void HotSwapBrain(Brain brain)
		{
			handle.Brain = brain;
		}

        /// <summary>
        /// Assigns the controller at once, with no coroutine or blend. It does nothing when no
        /// animator wrapper was supplied.
        /// </summary>
        public void HotSwapController(RuntimeAnimatorController controller, float blendTime = 0.3f)
        {
            if (handle.AnimatorWrapper != null)
            {
                handle.AnimatorWrapper.RuntimeAnimatorController = controller;
            }
        }

        /// <summary>
        /// No disposed flag guards this method, so a second call disposes the same components
        /// again.
        /// </summary>
        public void Dispose()
		{
			foreach (var executor in handle.Executors)
			{
				(executor as IDisposable)?.Dispose();
			}

			foreach (var info in handle.Infos)
			{
				(info as IDisposable)?.Dispose();
			}
		}
	}

}
