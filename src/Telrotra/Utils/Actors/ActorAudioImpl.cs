/*
 * Audio implementation tied to an Actor. Init takes the actor from its context, and assigning
 * CommunicationChannel runs the OnCommunicationChannelSet hook for subclasses.
 */
using Telrotra.Utils.Audio;
using UnityEngine;
using Telrotra.Utils.Events;
using Telrotra.Utils.Logging;

namespace Telrotra.Utils.Actors
{
	public abstract class ActorAudioImpl : AudioImpl
	{
		protected Actor actor;
		private IEventDispatcher _communicationChannel;

		public IEventDispatcher CommunicationChannel
		{
			get => _communicationChannel;
			// The value is stored before the hook runs, so overrides read the new channel. Every
			// assignment fires the hook, including null or the same value.
			set
			{
				_communicationChannel = value;
				OnCommunicationChannelSet();
			}
		}

		/// <summary>
		/// With no actor, cleanup waits only for playback to stop.
		/// </summary>
		public override bool ReadyForCleanup => !actor && !channeledAudio.IsPlaying;
		
		public override void Init(ChanneledAudio channeledAudio, object context)
		{
			base.Init(channeledAudio, context);

			actor = context as Actor;
			if (actor == null)
			{
				LogUtil.Error("[Audio]", this, "The context provided to " + this + " is not an Actor!", context as Object);
			}
		}

		public virtual void OnCommunicationChannelSet()
		{
			
		}
	}
}
