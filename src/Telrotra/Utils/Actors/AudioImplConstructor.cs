/*
 * Resolves the serialized GUID to an AudioImpl asset, gets the actor's instance of it from
 * AudioService, and hands that instance the communication channel.
 */
using Telrotra.Utils.Audio;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using UnityEngine;

namespace Telrotra.Utils.Actors
{
	public class AudioImplConstructor : Constructor
	{
		[SerializeField]
		[GuidResource(typeof(AudioImpl))]
		private string actorAudioImpl;

		public void InjectDependencies(Actor actor,
			AudioService audioService,
			IEventDispatcher communicationChannel)
		{
			var impl = actorAudioImpl.LoadGUID<AudioImpl>();
			// The result must be an ActorAudioImpl; otherwise the as-cast yields null and the next
			// line throws.
			var implementedImplementation = audioService.GetOrCreate(impl, actor) as ActorAudioImpl;
			implementedImplementation.CommunicationChannel = communicationChannel;
		}
	}
}
