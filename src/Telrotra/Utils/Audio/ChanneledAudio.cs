using System.Collections.Generic;
using UnityEngine;

namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// A fixed pool of audio channels (AudioPlayers) under this GameObject. A command plays on a
    /// free channel; when every channel is busy it is dropped, or takes over the channel that
    /// started longest ago.
    /// </summary>
    public class ChanneledAudio : MonoBehaviour
    {
        private readonly List<AudioPlayer> channels = new List<AudioPlayer>();
        /// <summary>
        /// Channels in the order they were last started, oldest first.
        /// </summary>
        private readonly List<AudioPlayer> startOrder = new List<AudioPlayer>();

        public bool IsPlaying
        {
            get
            {
                foreach (AudioPlayer channel in channels)
                {
                    if (channel.IsPlaying)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// A pool of numChannels plain channels on a new GameObject of that name, kept across scene
        /// loads.
        /// </summary>
        public static ChanneledAudio CreatePersistent(string name, int numChannels)
        {
            GameObject go = new GameObject(name);
            DontDestroyOnLoad(go);
            ChanneledAudio channels = go.AddComponent<ChanneledAudio>();
            channels.Init(numChannels, null);
            return channels;
        }

        /// <summary>
        /// Makes numChannels channels as children, each a copy of channelPrefab, or a plain
        /// object when there is no prefab. A channel without an AudioPlayer gets one (and with it an
        /// AudioSource).
        /// </summary>
        public void Init(int numChannels, GameObject channelPrefab)
        {
            for (int i = 0; i < numChannels; i++)
            {
                GameObject channel = channelPrefab != null
                    ? Instantiate(channelPrefab, transform)
                    : new GameObject();
                channel.name = "Channel " + i;
                if (channelPrefab == null)
                {
                    channel.transform.SetParent(transform, false);
                }

                AudioPlayer player = channel.GetComponent<AudioPlayer>();
                if (player == null)
                {
                    player = channel.AddComponent<AudioPlayer>();
                }

                channel.SetActive(true);
                channels.Add(player);
            }
        }

        /// <summary>
        /// Plays the command on a free channel and returns it. With every channel busy it returns
        /// null, unless stealOldest, which stops the channel started longest ago and plays there.
        /// </summary>
        public AudioPlayer TryPlay(PlayCommand command, bool stealOldest)
        {
            AudioPlayer player = null;
            foreach (AudioPlayer channel in channels)
            {
                if (channel.IsFree)
                {
                    player = channel;
                    break;
                }
            }

            if (player == null && stealOldest && startOrder.Count > 0)
            {
                player = startOrder[0];
                player.Stop(0f);
            }

            if (player == null)
            {
                return null;
            }

            player.Play(command);
            startOrder.Remove(player);
            startOrder.Add(player);
            return player;
        }
    }
}
