// Stand-in of the Unity engine: Animator, its controller and parameters, AnimationCurve and Gradient.
// Animation is not played: an Animator keeps its parameters and reports them back, its state is the one last
// played (else the controller's default state, else any), and every state reads as finished (normalizedTime 1) so
// waits end.
// A RuntimeAnimatorController loaded from Resources may declare its parameters, layers and default states.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.Serialization;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    [Serializable]
    public class AnimatorControllerParameter
    {
        [SerializeField, FormerlySerializedAs("name")] internal string m_Name = "";
        [SerializeField, FormerlySerializedAs("type")] internal AnimatorControllerParameterType m_Type = AnimatorControllerParameterType.Float;
        [SerializeField, FormerlySerializedAs("defaultFloat")] internal float m_DefaultFloat;
        [SerializeField, FormerlySerializedAs("defaultInt")] internal int m_DefaultInt;
        [SerializeField, FormerlySerializedAs("defaultBool")] internal bool m_DefaultBool;

        public string name { get => m_Name; set => m_Name = value; }
        public int nameHash => Animator.StringToHash(m_Name);
        public AnimatorControllerParameterType type { get => m_Type; set => m_Type = value; }
        public float defaultFloat { get => m_DefaultFloat; set => m_DefaultFloat = value; }
        public int defaultInt { get => m_DefaultInt; set => m_DefaultInt = value; }
        public bool defaultBool { get => m_DefaultBool; set => m_DefaultBool = value; }
    }

    /// <summary>A layer of a controller as its data declares it: a name and the state it starts in.</summary>
    [Serializable]
    internal class AnimatorLayerData
    {
        public string name = "Base Layer";
        public string defaultState = "";
        public float defaultWeight = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField, FormerlySerializedAs("parameters")] internal AnimatorControllerParameter[] m_Parameters = Array.Empty<AnimatorControllerParameter>();
        [SerializeField, FormerlySerializedAs("layers")] internal AnimatorLayerData[] m_Layers = Array.Empty<AnimatorLayerData>();
        [SerializeField, FormerlySerializedAs("animationClips")] internal AnimationClip[] m_Clips = Array.Empty<AnimationClip>();

        public AnimationClip[] animationClips => (AnimationClip[])m_Clips.Clone();
    }

    /// <summary>Stands for its controller, with clips replaced by name.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        RuntimeAnimatorController baseController;
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController() { }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => baseController;
            set
            {
                baseController = value;
                m_Parameters = value?.m_Parameters ?? Array.Empty<AnimatorControllerParameter>();
                m_Layers = value?.m_Layers ?? Array.Empty<AnimatorLayerData>();
                m_Clips = value?.m_Clips ?? Array.Empty<AnimationClip>();
            }
        }

        public AnimationClip this[string name]
        {
            get => overrides.TryGetValue(name, out AnimationClip clip) ? clip : m_Clips.FirstOrDefault(c => c != null && c.name == name);
            set => overrides[name] = value;
        }
    }

    public class AnimationClip : Object
    {
        /// <summary>
        /// AnimationClip here has no length property, unlike Unity's AnimationClip, which exposes
        /// its length in seconds; this field only holds the serialized value.
        /// </summary>
        [SerializeField, FormerlySerializedAs("length")] float m_Length;
    }

    public sealed class AnimationEvent
    {
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    /// <summary>
    /// A state reads as finished: normalizedTime 1. Where the animator knows no state (nothing played, and no default
    /// state in its controller's data) there is no state machine to disagree, so the state answers to any name and
    /// waits on it end.
    /// </summary>
    public struct AnimatorStateInfo
    {
        internal int m_FullPath;
        internal int m_Name;
        internal bool m_Known;

        public int fullPathHash => m_FullPath;
        public float normalizedTime => 1f;
        /// <summary>
        /// Always 0, where Unity gives the current state's length in seconds.
        /// </summary>
        public float length => 0f;

        public bool IsName(string name)
        {
            if (!m_Known) return true;
            int hash = Animator.StringToHash(name);
            return hash == m_FullPath || hash == m_Name;
        }
    }

    public class Animator : Behaviour
    {
        sealed class Parameter
        {
            public string name;
            public AnimatorControllerParameterType type;
            public float value;
        }

        [SerializeField, FormerlySerializedAs("runtimeAnimatorController")] RuntimeAnimatorController m_Controller;
        [NonSerialized] Dictionary<int, Parameter> values;
        [NonSerialized] Dictionary<int, (int fullPath, int shortName)> states;
        [NonSerialized] Dictionary<int, float> weights;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set
            {
                m_Controller = value;
                Rebind();
            }
        }

        public bool applyRootMotion { get; set; }
        /// <summary>
        /// Root motion is never produced here: hasRootMotion is false, and the deltas are no
        /// movement and no rotation. Unity reports how far the animation moved and turned the root
        /// in the last evaluated frame.
        /// </summary>
        public bool hasRootMotion => false;
        public Vector3 deltaPosition => Vector3.zero;
        public Quaternion deltaRotation => Quaternion.identity;

        AnimatorLayerData[] Layers => m_Controller != null && m_Controller.m_Layers.Length > 0 ? m_Controller.m_Layers : new[] { new AnimatorLayerData() };
        bool Declared => m_Controller != null && m_Controller.m_Parameters.Length > 0;

        public int layerCount => Layers.Length;

        public float GetLayerWeight(int layerIndex)
        {
            Init();
            return weights.TryGetValue(layerIndex, out float w) ? w : (layerIndex == 0 ? 1f : Layers.ElementAtOrDefault(layerIndex)?.defaultWeight ?? 0f);
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            Init();
            weights[layerIndex] = layerIndex == 0 ? 1f : Mathf.Clamp01(weight);
        }

        /// <summary>Unity's name hash (CRC-32 of the name).</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        void Init()
        {
            if (values != null) return;
            values = new Dictionary<int, Parameter>();
            states = new Dictionary<int, (int, int)>();
            weights = new Dictionary<int, float>();
            if (m_Controller != null)
                foreach (AnimatorControllerParameter p in m_Controller.m_Parameters)
                    values[p.nameHash] = new Parameter
                    {
                        name = p.name, type = p.type,
                        value = p.type == AnimatorControllerParameterType.Float ? p.defaultFloat
                            : p.type == AnimatorControllerParameterType.Int ? p.defaultInt
                            : p.type == AnimatorControllerParameterType.Bool && p.defaultBool ? 1f : 0f
                    };
            AnimatorLayerData[] layers = Layers;
            for (int i = 0; i < layers.Length; i++)
                if (!string.IsNullOrEmpty(layers[i].defaultState))
                    states[i] = StateHashes(layers[i].name, layers[i].defaultState);
        }

        static (int, int) StateHashes(string layer, string state)
        {
            string shortName = state.Contains('.') ? state.Substring(state.LastIndexOf('.') + 1) : state;
            string full = state.Contains('.') ? state : layer + "." + state;
            return (StringToHash(full), StringToHash(shortName));
        }

        /// <summary>Back to the controller's defaults: parameters, layer weights and states.</summary>
        public void Rebind()
        {
            values = null;
            Init();
        }

        /// <summary>
        /// Empty body: Unity's Animator.Update advances the animator by deltaTime and evaluates it.
        /// Here nothing advances, so parameters and states change only through the setters, Rebind
        /// and Play.
        /// </summary>
        public void Update(float deltaTime) { }

        #region Parameters

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                Init();
                if (Declared) return m_Controller.m_Parameters.ToArray();
                return values.Values.Select(p => new AnimatorControllerParameter
                {
                    name = p.name, type = p.type, defaultFloat = p.type == AnimatorControllerParameterType.Float ? p.value : 0f
                }).ToArray();
            }
        }

        /// <summary>With a controller that declares its parameters an unknown one is warned of and ignored, as Unity does.</summary>
        void Set(int id, string name, AnimatorControllerParameterType type, float value)
        {
            Init();
            if (values.TryGetValue(id, out Parameter p))
            {
                bool fits = p.type == type || (type == AnimatorControllerParameterType.Bool && p.type == AnimatorControllerParameterType.Trigger)
                            || (type == AnimatorControllerParameterType.Trigger && p.type == AnimatorControllerParameterType.Bool);
                if (!fits)
                {
                    Debug.LogWarning("Parameter type '" + type + "' does not match.");
                    return;
                }
                p.value = value;
                return;
            }
            if (Declared)
            {
                Debug.LogWarning("Parameter '" + (name ?? "Hash " + id) + "' does not exist.");
                return;
            }
            // With no declared parameters, setting an unknown name creates the parameter with the
            // given type and value, where Unity warns that it does not exist and keeps nothing.
            // For example, SetFloat("Speed", 2) on a bare controller makes GetFloat of that name's
            // hash return 2 afterwards.
            values[id] = new Parameter { name = name ?? id.ToString(), type = type, value = value };
        }

        float Get(int id)
        {
            Init();
            return values.TryGetValue(id, out Parameter p) ? p.value : 0f;
        }

        public void SetBool(string name, bool value) => Set(StringToHash(name), name, AnimatorControllerParameterType.Bool, value ? 1f : 0f);
        public void SetBool(int id, bool value) => Set(id, null, AnimatorControllerParameterType.Bool, value ? 1f : 0f);
        public bool GetBool(int id) => Get(id) != 0f;
        public void SetTrigger(string name) => Set(StringToHash(name), name, AnimatorControllerParameterType.Trigger, 1f);
        public void SetTrigger(int id) => Set(id, null, AnimatorControllerParameterType.Trigger, 1f);
        public void ResetTrigger(int id) => Set(id, null, AnimatorControllerParameterType.Trigger, 0f);
        public void SetFloat(string name, float value) => Set(StringToHash(name), name, AnimatorControllerParameterType.Float, value);
        public void SetFloat(int id, float value) => Set(id, null, AnimatorControllerParameterType.Float, value);
        public float GetFloat(int id) => Get(id);
        public void SetInteger(string name, int value) => Set(StringToHash(name), name, AnimatorControllerParameterType.Int, value);
        public void SetInteger(int id, int value) => Set(id, null, AnimatorControllerParameterType.Int, value);
        public int GetInteger(int id) => (int)Get(id);

        #endregion

        #region States

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Init();
            bool known = states.TryGetValue(layerIndex, out var s);
            return new AnimatorStateInfo { m_FullPath = s.fullPath, m_Name = s.shortName, m_Known = known };
        }

        /// <summary>
        /// No transitions happen in this stub: the next state is always the default struct and
        /// IsInTransition is always false, while Unity reports any transition in progress on that
        /// layer.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;
        /// <summary>
        /// Always empty, where Unity lists the clips, with their weights, that the current state
        /// plays on that layer.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => Array.Empty<AnimatorClipInfo>();

        /// <summary>
        /// normalizedTime is ignored, and the hash is kept as both full path and short name, so
        /// IsName matches only the form whose hash the caller passed. A layer below 0 goes to layer
        /// 0, whereas Unity's -1 plays the first state with that name or hash.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Init();
            states[layer < 0 ? 0 : layer] = (stateNameHash, stateNameHash);
        }

        #endregion
    }

    [Serializable]
    public struct Keyframe
    {
        [SerializeField, FormerlySerializedAs("time")] float m_Time;
        [SerializeField, FormerlySerializedAs("value")] float m_Value;
        [SerializeField, FormerlySerializedAs("inTangent")] float m_InTangent;
        [SerializeField, FormerlySerializedAs("outTangent")] float m_OutTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time { get => m_Time; set => m_Time = value; }
        public float value { get => m_Value; set => m_Value = value; }
        public float inTangent { get => m_InTangent; set => m_InTangent = value; }
        public float outTangent { get => m_OutTangent; set => m_OutTangent = value; }
    }

    /// <summary>Evaluated as a cubic Hermite curve through its keys, clamped outside them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField, FormerlySerializedAs("keys")] Keyframe[] m_Curve = Array.Empty<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => (Keyframe[])m_Curve.Clone();
            set => m_Curve = (value ?? Array.Empty<Keyframe>()).OrderBy(k => k.time).ToArray();
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = m_Curve;
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 0;
            while (k[i + 1].time < time) i++;
            Keyframe a = k[i], b = k[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f, h10 = t3 - 2f * t2 + t, h01 = -2f * t3 + 3f * t2, h11 = t3 - t2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public enum GradientMode { Fixed = 1 }

    /// <summary>Colour and alpha keys blended linearly (or held, in Fixed mode).</summary>
    [Serializable]
    public class Gradient
    {
        [SerializeField, FormerlySerializedAs("colorKeys")] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField, FormerlySerializedAs("alphaKeys")] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        [SerializeField, FormerlySerializedAs("mode")] GradientMode m_Mode;

        public Color Evaluate(float time)
        {
            Color c = Sample(m_ColorKeys.Select(k => (k.time, k.color)).ToArray(), time, Color.white);
            float a = Sample(m_AlphaKeys.Select(k => (k.time, new Color(k.alpha, 0f, 0f))).ToArray(), time, Color.white).r;
            c.a = a;
            return c;
        }

        Color Sample((float time, Color value)[] keys, float time, Color fallback)
        {
            if (keys.Length == 0) return fallback;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 0; i < keys.Length - 1; i++)
                if (time <= keys[i + 1].time)
                {
                    if (m_Mode == GradientMode.Fixed) return keys[i + 1].value;
                    float span = keys[i + 1].time - keys[i].time;
                    return Color.Lerp(keys[i].value, keys[i + 1].value, span <= 0f ? 1f : (time - keys[i].time) / span);
                }
            return keys[keys.Length - 1].value;
        }
    }
}
