/*
 * Serializable record of one state's editable data: name, identifier, entrypoint, diagram position
 * and a list of action templates. Each value is kept in a private SerializeField field so that
 * Unity serializes it, and a property exposes it through IStateData.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Telrotra.Utils.NodeCore
{
    /// <summary>
    /// All data for an individual URP state.
    /// </summary>
    [System.Serializable]
    public class StateData : IStateData
    {
        [SerializeField]
        string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [SerializeField]
        string identifier;
        public string Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }

        [SerializeField]
        int entrypoint;
        public int Entrypoint
        {
            get { return entrypoint; }
            set { entrypoint = value; }
        }

        [SerializeField]
        Vector2 position;
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        
        /// <summary>
        /// The action list starts empty, not null, so a new state can be appended to at once. The
        /// setter can still replace it with any list, null included.
        /// </summary>
        [SerializeField] 
        List<StateActionTemplate> actions = new List<StateActionTemplate>();
        public List<StateActionTemplate> Actions
        {
            get { return actions; }
            set { actions = value; }
        }
    }
}
