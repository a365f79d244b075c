// Stand-in of the Unity engine (UnityEngine.Playables): plain bases for the project's playable assets and behaviours,
// and a PlayableDirector that keeps its asset, bindings, time and play state. Timelines are not evaluated.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1, Delayed = 2 }
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }
    public enum DirectorUpdateMode { DSPClock = 0, GameTime = 1, UnscaledGameTime = 2, Manual = 3 }

    public interface IExposedPropertyTable
    {
        void SetReferenceValue(PropertyName id, Object value);
        Object GetReferenceValue(PropertyName id, out bool idValid);
        void ClearReferenceValue(PropertyName id);
    }

    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);
        void OnGraphStop(Playable playable);
        void OnPlayableCreate(Playable playable);
        void OnPlayableDestroy(Playable playable);
        void OnBehaviourPlay(Playable playable, FrameData info);
        void OnBehaviourPause(Playable playable, FrameData info);
        void PrepareFrame(Playable playable, FrameData info);
        void ProcessFrame(Playable playable, FrameData info, object playerData);
    }

    public interface IPlayableAsset
    {
        double duration { get; }
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public struct FrameData
    {
        public ulong frameId { get; internal set; }
        public float deltaTime { get; internal set; }
        public float weight { get; internal set; }
        public float effectiveWeight { get; internal set; }
        public float effectiveSpeed { get; internal set; }
        public bool seekOccurred { get; internal set; }
    }

    /// <summary>A graph resolves exposed references through the director that owns it.</summary>
    public struct PlayableGraph
    {
        internal IExposedPropertyTable resolver;
        internal bool valid;

        public static PlayableGraph Create() => new PlayableGraph { valid = true };
        public static PlayableGraph Create(string name) => Create();
        public bool IsValid() => valid;
        public IExposedPropertyTable GetResolver() => resolver;
        public void Destroy() => valid = false;
    }

    public struct Playable : IEquatable<Playable>
    {
        internal object behaviour;
        internal int id;

        public static Playable Null => new Playable();
        public bool IsValid() => id != 0;
        public T GetBehaviourObject<T>() where T : class => behaviour as T;
        public bool Equals(Playable other) => id == other.id;
        public override bool Equals(object obj) => obj is Playable p && Equals(p);
        public override int GetHashCode() => id;
    }

    public struct ScriptPlayable<T> where T : class, IPlayableBehaviour, new()
    {
        static int nextId = 1;
        Playable handle;

        public static ScriptPlayable<T> Null => new ScriptPlayable<T>();

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            var behaviour = new T();
            var p = new ScriptPlayable<T> { handle = new Playable { behaviour = behaviour, id = nextId++ } };
            behaviour.OnPlayableCreate(p);
            return p;
        }

        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            ScriptPlayable<T> p = Create(graph, inputCount);
            if (template != null)
                foreach (var f in typeof(T).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                    f.SetValue(p.GetBehaviour(), f.GetValue(template));
            return p;
        }

        public T GetBehaviour() => handle.behaviour as T;
        public bool IsValid() => handle.IsValid();

        public static implicit operator Playable(ScriptPlayable<T> playable) => playable.handle;
        public static explicit operator ScriptPlayable<T>(Playable playable) => new ScriptPlayable<T> { handle = playable };
    }

    [Serializable]
    public abstract class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        public virtual object Clone() => MemberwiseClone();
    }

    [Serializable]
    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        public virtual double duration => double.PositiveInfinity;
    }

    /// <summary>Keeps its asset, bindings, time and play state; the timeline itself is not evaluated.</summary>
    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        [SerializeField, Serialization.FormerlySerializedAs("playableAsset")] PlayableAsset m_PlayableAsset;
        [SerializeField, Serialization.FormerlySerializedAs("playOnAwake")] bool m_PlayOnAwake = true;
        readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>();
        readonly Dictionary<PropertyName, Object> references = new Dictionary<PropertyName, Object>();
        PlayState playState = PlayState.Paused;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset { get => m_PlayableAsset; set => m_PlayableAsset = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public double time { get; set; }
        public double initialTime { get; set; }
        public double duration => m_PlayableAsset == null || double.IsInfinity(m_PlayableAsset.duration) ? 0 : m_PlayableAsset.duration;
        public PlayState state => playState;
        public PlayableGraph playableGraph => new PlayableGraph { resolver = this, valid = m_PlayableAsset != null };

        public void Play()
        {
            if (m_PlayableAsset == null) return;
            playState = PlayState.Playing;
            played?.Invoke(this);
        }

        public void Play(PlayableAsset asset)
        {
            playableAsset = asset;
            Play();
        }

        public void Pause()
        {
            if (playState != PlayState.Playing) return;
            playState = PlayState.Paused;
            paused?.Invoke(this);
        }

        public void Resume() => Play();

        public void Stop()
        {
            bool wasPlaying = playState == PlayState.Playing;
            playState = PlayState.Paused;
            time = initialTime;
            if (wasPlaying) stopped?.Invoke(this);
        }

        public void Evaluate() { }
        public void RebuildGraph() { }

        public void SetGenericBinding(Object key, Object value) => bindings[key] = value;
        public Object GetGenericBinding(Object key) => key != null && bindings.TryGetValue(key, out Object v) ? v : null;
        public void ClearGenericBinding(Object key) => bindings.Remove(key);

        public void SetReferenceValue(PropertyName id, Object value) => references[id] = value;
        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            idValid = references.TryGetValue(id, out Object v);
            return v;
        }
        public void ClearReferenceValue(PropertyName id) => references.Remove(id);
    }
}

namespace UnityEngine
{
    /// <summary>A name used as a key of exposed references.</summary>
    public struct PropertyName : IEquatable<PropertyName>
    {
        readonly string value;

        public PropertyName(string name) { value = name ?? ""; }

        public static implicit operator PropertyName(string name) => new PropertyName(name);
        public static bool IsNullOrEmpty(PropertyName prop) => string.IsNullOrEmpty(prop.value);
        public bool Equals(PropertyName other) => (value ?? "") == (other.value ?? "");
        public override bool Equals(object other) => other is PropertyName p && Equals(p);
        public override int GetHashCode() => (value ?? "").GetHashCode();
        public override string ToString() => value ?? "";
    }

    /// <summary>A reference to an object in the scene, resolved through a director's table, else its default value.</summary>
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
