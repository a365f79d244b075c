/*
 * Serializable snapshot of an actor state change at one frame: its history type, timestamp, active
 * state names, a display name and a list of "name: value" parameter strings. The constructor
 * derives Name from the states and fills Parameters either from an override array or by reading
 * the animator's current parameter values.
 */
#region

using System.Collections.Generic;
using Telrotra.Utils.Animations;
using Telrotra.Utils.TimeKeeping;

#endregion

namespace Telrotra.Utils.Actors
{
    [System.Serializable]
    public class StateInfo
    {
        public ActorStateHistoryType Type;
        public FrameTimestamp Frame;
        public string Name;

        public List<string> Parameters;
        
        public string[] States;
        public bool Foldout;

        public StateInfo(ActorStateHistoryType type, FrameTimestamp frame, string[] states, AnimatorWrapper wrapper, string[] metaOverride = null)
        {
            Type = type;
            Frame = frame;
            States = states;

            // An empty Biomechanic state list gets a placeholder name, while other types with no
            // states get an empty string from the join; the type is compared by Name, as its
            // Equals does.
            if (type.Name == ActorStateHistoryTypes.Biomechanic.Name && states.Length == 0)
            {
                Name = "* no state *";
            }
            else
            {
                // For example, states {"Walk", "Aim"} give "Walk + Aim".
                Name = string.Join(" + ", states);
            }

            Parameters = new List<string>();
            
            // An override replaces the animator readout entirely.
            if (metaOverride != null)
            {
                Parameters.AddRange(metaOverride);
                return;
            }
            
            // Without a wrapper, Parameters stays empty.
            if (wrapper == null)
            {
                return;    
            }
            
            // Each readable parameter becomes "name: value", read by its name hash.
            foreach (UnityEngine.AnimatorControllerParameter p in wrapper.ExpensiveEnumerationOfParametersForEditorAndDebuggingPurposesOnly())
            {
                string valuestring;
                switch (p.type)
                {
                    case UnityEngine.AnimatorControllerParameterType.Float:
                        valuestring = wrapper.GetFloat(p.nameHash).ToString();
                        break;
                    case UnityEngine.AnimatorControllerParameterType.Int:
                        valuestring = wrapper.GetInteger(p.nameHash).ToString();
                        break;
                    case UnityEngine.AnimatorControllerParameterType.Bool:
                    // Triggers are read with GetBool.
                    case UnityEngine.AnimatorControllerParameterType.Trigger:
                        valuestring = wrapper.GetBool(p.nameHash).ToString();
                        break;
                    default:
                        // Other parameter types are left out.
                        continue;
                }
                Parameters.Add(p.name + ": " + valuestring);
            }

        }
    }
}
