using UnityEngine;
using UnityEngine.Playables;

namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// Timeline clip that switches an audio track to its asset when the clip starts, as
    /// PlayAudioTrackAction does from a flow state.
    /// </summary>
    public class PlayAudioTrackPlayableAsset : PlayableAsset
    {
        [SerializeField] private string contextIdentifier = default;
        [SerializeField] private ExposedReference<AudioAsset> audioAsset = default;
        [SerializeField] private float fadeDuration = default;
        [SerializeField] private bool waitForQuantization = default;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<PlayAudioTrackPlayableBehaviour>.Create(graph);
            var asset = audioAsset.Resolve(playable.GetGraph().GetResolver());
            playable.GetBehaviour().Initialize(contextIdentifier, asset, fadeDuration, waitForQuantization);
            return playable;
        }
    }
}
