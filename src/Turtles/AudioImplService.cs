/*
 * Routes AudioEvent messages from GlobalEvents to wrappers built from every GenericAudioImpl asset
 * loaded from the Resources folder "AudioImpl". The constructor subscribes to the frame update and
 * to AudioEvent, builds one 2D and one 3D ChanneledAudio, and pairs each asset with the channel
 * that matches its AudioType. Every frame each wrapper updates its player positions, and Dispose
 * removes both subscriptions.
 */
using System.Collections.Generic;
using Telrotra.Utils.Services;
using Telrotra.Utils.Events;
using UnityEngine;
using Telrotra.Utils.Audio;
using Telrotra.Utils.Extensions;
using System;

namespace Turtles
{
	public class AudioImplService : IBootstrapService, IDisposable
	{
		readonly List<GenericAudioImplWrapper> audioImplementations;
	
		private readonly ChanneledAudio channeledAudio2D;
		private readonly ChanneledAudio channeledAudio3D;

		private UnityCallbackService unityCallbackService;
		private GlobalEvents globalEvents;
	
		public AudioImplService(UnityCallbackService unityCallbackService, GlobalEvents globalEvents)
		{
			this.unityCallbackService = unityCallbackService;
			this.globalEvents = globalEvents;

			audioImplementations = new List<GenericAudioImplWrapper>();
		
			unityCallbackService.UpdateEvent += OnUpdateEvent;
			globalEvents.Subscribe<AudioEvent>(OnAudioEvent);

			channeledAudio2D = CreateChanneledAudio("Audio/AudioChannel2D", "channel 2D");
			channeledAudio3D = CreateChanneledAudio("Audio/AudioChannel3D", "channel 3D");

			// Resources.LoadAll returns an empty array when nothing matches, which leaves the list
			// empty so that every event is ignored.
			var genericAudioImplsFromResources = Resources.LoadAll<GenericAudioImpl>("AudioImpl");

			foreach (var genericAudioImpl in genericAudioImplsFromResources)
			{
				ChanneledAudio channeledAudio = null;
				switch (genericAudioImpl.AudioType)
				{
					case GenericAudioImpl.AudioTypes.Audio2D:
					// Any AudioType other than Audio3D falls to the 2D channel.
					default:
						channeledAudio = channeledAudio2D;
						break;
					case GenericAudioImpl.AudioTypes.Audio3D:
						channeledAudio = channeledAudio3D;
						break;
				}

				audioImplementations.Add (new GenericAudioImplWrapper(genericAudioImpl, channeledAudio));
			}
		}
	
		public void Dispose()
		{
			unityCallbackService.UpdateEvent -= OnUpdateEvent;
			globalEvents.Unsubscribe<AudioEvent>(OnAudioEvent);
		}
	
		public void OnUpdateEvent()
		{
			foreach (GenericAudioImplWrapper audioImplementation in audioImplementations)
			{
				audioImplementation.UpdateAudioplayerPositions();
			}
		}

		private ChanneledAudio CreateChanneledAudio(string asset, string name)
		{
			var prefab = StringExtensions.Load<GameObject>(asset);
			var go = new GameObject("[AudioImplService] " + name);
			// DontDestroyOnLoad keeps the channel objects and their pooled players alive across
			// scene loads, for as long as the service lives.
			UnityEngine.Object.DontDestroyOnLoad(go);
			var channeledAudio = go.AddComponent<ChanneledAudio>();
			channeledAudio.Init(20, prefab);
			return channeledAudio;
		}

		private void OnAudioEvent(AudioEvent audioEvent)
		{
			foreach (GenericAudioImplWrapper audioImplementation in audioImplementations)
			{
				// Wrappers are searched in load order, and the first one whose GetAudioSet returns
				// non-null handles the event. The break after the switch ends the search, so an
				// action defined in two assets only reaches the first.
				var audioset = audioImplementation.GetAudioSet(audioEvent.AudioAction);

				if (audioset != null)
				{
					// Commands must match these strings exactly, and an unknown command is ignored
					// but still ends the search. STOP_ALL also needs an action that resolves to an
					// audio set, and it stops blasts only on the wrapper that owns that set.
					switch (audioEvent.AudioCommand)
					{
						case "PLAY":
							audioImplementation.Play(audioset, audioEvent.Context, audioEvent.PairedGameObject, audioEvent.Amplification, audioEvent.AudioInfoCallback);
							break;
						case "STOP":
							audioImplementation.Stop(audioset, audioEvent.Context);
							break;
						case "STOP_ALL":
							audioImplementation.StopAllBlasts();
							break;
						case "PAUSE":
							audioImplementation.Pause(audioset, audioEvent.Context);
							break;
						case "UNPAUSE":
							audioImplementation.Unpause(audioset, audioEvent.Context);
							break;
					}
					break;
				}
			}
		}
	}
}
