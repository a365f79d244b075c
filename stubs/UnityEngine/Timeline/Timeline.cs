// Stand-in of the Timeline package (UnityEngine.Timeline): the plain bases and the attributes the project's tracks use;
// the attributes serve the editor and keep none of their arguments.
using System;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public TrackBindingTypeAttribute(Type type) { }
    }

    /// <summary>A clip on a track, with the name the editor shows.</summary>
    [Serializable]
    public class TimelineClip
    {
        public string displayName { get; set; }
    }

    [Serializable]
    public abstract class TrackAsset : PlayableAsset
    {
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) => Playable.Null;
    }
}
