/*
 * A StartStateMachineBase whose state machine GUID and private-channel choice come from serialized
 * inspector fields.
 */
using UnityEngine;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.NodeCore;

namespace Telrotra.Utils.DefaultActions
{
	public class StartStateMachineAction : StartStateMachineBase
	{
		[SerializeField]
		[GuidResource(typeof(StateMachineData))]
		private string stateMachine = null;
		[SerializeField]
		private bool usePrivateCommunicationChannel = true;
		public override bool UsePrivateCommunicationChannel
		{
			get { return usePrivateCommunicationChannel; }
		}

		protected override string GetCanvasGUID()
		{
			return stateMachine;
		}
	}
}
