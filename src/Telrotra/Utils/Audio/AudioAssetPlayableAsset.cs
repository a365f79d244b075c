/*
 * Timeline clip that builds a script playable and initialises its behaviour with an AudioAsset
 * resolved from an exposed scene reference.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Telrotra.Utils.Audio
{
    public class AudioAssetPlayableAsset : PlayableAsset
    {
        [SerializeField] private ExposedReference<AudioAsset> audioAsset = default;
        
        public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<AudioAssetPlayableBehaviour>.Create(graph);
            var behaviour = playable.GetBehaviour();
            // The exposed reference is resolved through the owning graph's resolver rather than
            // stored directly in the asset.
            var asset = audioAsset.Resolve(playable.GetGraph().GetResolver());
            behaviour.Initialize(asset);
            return playable;
        }
    }
}
