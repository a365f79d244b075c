/*
 * Persists a single audio on/off setting in the SETTINGS DataPacket and applies it as master
 * volume 1 or 0. The stored value, which defaults to on, is applied during construction and again
 * one frame later by a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Audio;
using Telrotra.Utils.Data;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class SettingsService : IBootstrapService
    {
        public const string DATAPACKET = "SETTINGS";

        public const string AUDIO = "AUDIO";

        AudioMixerService audioMixerService;
        LocalDataManager localDataManager;

        DataPacket dataPacket;

        bool audio;
        public bool Audio
        {
            get
            {
                return audio;
            }
            // Every assignment, including one that repeats the current value, sets the volume,
            // writes the packet and saves it.
            set
            {
                audio = value;
                if (audio)
                {
                    audioMixerService.MasterVolume = 1;
                }
                else
                {
                    audioMixerService.MasterVolume = 0;
                }

                dataPacket.Set(AUDIO, audio);
                Save();
            }
        }

        public SettingsService(AudioMixerService audioMixerService, LocalDataManager localDataManager, CoroutineService coroutineService)
        {
            this.audioMixerService = audioMixerService;
            this.localDataManager = localDataManager;
            dataPacket = this.localDataManager.GetDataPacket(DATAPACKET);
            Load();

            coroutineService.StartCoroutine(DelayedSetAudio(), this);
        }

        void Save()
        {
            localDataManager.Save(dataPacket);
        }

        void Load()
        {
            Audio = dataPacket.GetBool(AUDIO, true);
        }

        /// <summary>
        /// yield return 0 waits one frame; reassigning audio then runs the setter again,
        /// re-applying the volume and saving.
        /// </summary>
        IEnumerator DelayedSetAudio()
        {
            yield return 0;
            Audio = audio;
        }
    }
}
