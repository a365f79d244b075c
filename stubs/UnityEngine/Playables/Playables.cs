// Stand-in of the Unity engine (UnityEngine.Playables): plain bases for the project's playable assets and behaviours,
// and a PlayableDirector that keeps its asset, bindings, time and play state. Timelines are not evaluated, so the
// behaviours' callbacks are not raised by the stand-in.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }

    /// <summary>Resolves exposed references; no director shares its table here, so graphs have none.</summary>
    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(PropertyName id, out bool idValid);
    }

    public interface IPlayableBehaviour
    {
        void OnBehaviourPlay(Playable playable, FrameData info);
        void ProcessFrame(Playable playable, FrameData info, object playerData);
    }

    public interface IPlayableAsset
    {
        double duration { get; }
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public struct FrameData
    {
    }

    public struct PlayableGraph
    {
        internal IExposedPropertyTable resolver;

        public IExposedPropertyTable GetResolver() => resolver;
    }

    public struct Playable
    {
        internal object behaviour;
        internal int id;
        internal PlayableGraph graph;

        internal double time;
        internal double duration;

        public static Playable Null => new Playable();
        public double GetDuration() => duration;
    }

    public struct ScriptPlayable<T> where T : class, IPlayableBehaviour, new()
    {
        static int nextId = 1;
        Playable handle;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
            => new ScriptPlayable<T> { handle = new Playable { behaviour = new T(), id = nextId++, graph = graph } };

        public T GetBehaviour() => handle.behaviour as T;
        public PlayableGraph GetGraph() => handle.graph;

        public static implicit operator Playable(ScriptPlayable<T> playable) => playable.handle;
    }

    [Serializable]
    public abstract class PlayableBehaviour : IPlayableBehaviour
    {
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    [Serializable]
    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        public virtual double duration => double.PositiveInfinity;
    }

    /// <summary>Keeps its asset, bindings, time and play state; the timeline itself is not evaluated.</summary>
    public class PlayableDirector : Behaviour
    {
        [SerializeField, Serialization.FormerlySerializedAs("playableAsset")] PlayableAsset m_PlayableAsset;
        readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>();
        PlayState playState = PlayState.Paused;

        public event Action<PlayableDirector> played;

        public PlayableAsset playableAsset { get => m_PlayableAsset; set => m_PlayableAsset = value; }
        public double time { get; set; }

        /// <summary>Without an asset there is nothing to play, as in Unity.</summary>
        public void Play()
        {
            if (m_PlayableAsset == null) return;
            playState = PlayState.Playing;
            played?.Invoke(this);
        }

        public void Evaluate() { }

        public void SetGenericBinding(Object key, Object value) => bindings[key] = value;
    }
}

namespace UnityEngine
{
    /// <summary>A name used as a key of exposed references.</summary>
    public struct PropertyName : IEquatable<PropertyName>
    {
        readonly string value;

        public bool Equals(PropertyName other) => (value ?? "") == (other.value ?? "");
        public override bool Equals(object other) => other is PropertyName p && Equals(p);
        public override int GetHashCode() => (value ?? "").GetHashCode();
        public override string ToString() => value ?? "";
    }

    /// <summary>A reference to an object in the scene, resolved through a table, else its default value.</summary>
    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;
        public Object defaultValue;

        public T Resolve(Playables.IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                Object value = resolver.GetReferenceValue(exposedName, out bool valid);
                if (valid) return value as T;
            }
            return defaultValue as T;
        }
    }
}
