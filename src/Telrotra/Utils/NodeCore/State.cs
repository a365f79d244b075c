/*
 * Wraps an IStateData as a selectable diagram node. Name, identifier, entrypoint and position are
 * read from and written to the wrapped data, while the outgoing links live on the node itself. The
 * copy constructor shares the source's data object and link list and does not duplicate them.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Telrotra.Utils.NodeCore
{
    public class State : Selectable, IState
    {
        public IStateData Data { get; private set; }

        public string Name {
            get { return Data.Name; }
            set { Data.Name = value; }
        }

        public override string Identifier
        {
            get { return Data.Identifier; }
        }

        public int Entrypoint
        {
            get { return Data.Entrypoint; }
            set { Data.Entrypoint = value; }
        }

        public override Vector2 Position
        {
            get { return Data.Position; }
        }

        public List<ILink> OutGoingLinks { get; } = new List<ILink>();

        /// <param name="data">All information about a given URP state.</param>
        public State(StateData data)
        {
            Data = data;
        }
        
        public State (IState state)
        {
            Data = state.Data;
            Name = state.Name;
            Entrypoint = state.Entrypoint;
            // Replaces the empty list from the initializer with the source's list, so a link added
            // to either node shows on both.
            OutGoingLinks = state.OutGoingLinks;
        }

        public override string ToString()
        {
            return $"[Node: {Name}]";
        }
    }
}
