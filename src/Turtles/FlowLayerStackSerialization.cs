/*
 * Writes a tree of layer activators as text and parses that text back into a plain tree of layer
 * names and state identifiers. Each node is name:state[child,child,...], and children nest
 * recursively; a single space marks a layer with no active state. Serialization can swap in an
 * override state for one layer, written with empty brackets so its children are left out. Parsing
 * splits at the first ':' and the first '[', then splits the children on commas outside nested
 * brackets.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Misc;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.NodeRuntime;

namespace Turtles
{
    public static class FlowLayerStackSerialization
    {
        /// <summary>
        /// state is null when the layer had no active state.
        /// </summary>
        public class NetworkedTreeStructure
        {
            public string layerName;
            public string state;
            public List<NetworkedTreeStructure> childLayers;

            public NetworkedTreeStructure(string layerName, string state)
            {
                this.layerName = layerName;
                this.state = state;
                this.childLayers = new List<NetworkedTreeStructure>();
            }
        }

        /// <summary>
        /// E.g. a root named CoreFlow in state a, with one child Hangout that has no state and no
        /// children, becomes "CoreFlow:a[Hangout: []]".
        /// </summary>
        public static string SerializeLayerActivatorTree(Tree<LayerActivator> tree, ILayerActivator layerOfOverrideState = null, IState overrideState = null)
        {
            var activeState = tree.Data.CurrentState;
            var childStates = "";

            childStates += tree.Data.Name + ":";

            // Matched by reference; overrideState must be non-null when a layer matches.
            if (layerOfOverrideState != null && layerOfOverrideState == tree.Data)
            {
                childStates += overrideState.Data.Identifier + "[]";
                return childStates;
            }

            if (activeState != null)
            {
                childStates += activeState.Data.Identifier;
            }
            else
            {
                childStates += " ";
            }

            childStates += "[";

            for (int i = 0; i < tree.ChildCount; i++)
            {
                childStates += SerializeLayerActivatorTree(tree[i], layerOfOverrideState, overrideState);
                if (i < tree.ChildCount - 1)
                {
                    childStates += ",";
                }
            }

            childStates += "]";
            return childStates;
        }

        public static NetworkedTreeStructure DeserializeLayerActivatorTree(string serializedInput)
        {
            string layerName;
            string childState;

            CutString(serializedInput, ":", out layerName, out serializedInput);
            CutString(serializedInput, "[", out childState, out serializedInput);

            string[] childLayers;

            // What remains is the text after the first '[' up to and including the closing ']',
            // which is dropped here. For "Hangout: []" only "]" is left, so there are no children.
            if (serializedInput.Length - 1 > 0)
            {
                CutString(serializedInput.Substring(0, serializedInput.Length - 1), ",", out childLayers);
            }
            else
            {
                childLayers = new string[0];
            }

            var returnStruct = new NetworkedTreeStructure(layerName, childState == " " ? null : childState);

            foreach (var layer in childLayers)
            {
                returnStruct.childLayers.Add(DeserializeLayerActivatorTree(layer));
            }

            return returnStruct;
        }

        /// <summary>
        /// Splits at the first occurrence and skips one character after it, which fits the
        /// one-character dividers used here; without a match the right side is empty. Names must
        /// not contain ':' and states must not contain '['.
        /// </summary>
        private static void CutString(string input, string divider, out string leftSide, out string rightSide)
        {
            var middle = input.IndexOf(divider, StringComparison.Ordinal);
            if (middle > -1)
            {
                leftSide = input.Substring(0, middle);
                rightSide = input.Substring(leftSide.Length + 1, input.Length - leftSide.Length - 1);
            }
            else
            {
                leftSide = input;
                rightSide = "";
            }
        }

        /// <summary>
        /// Tracks bracket depth so commas inside a child's own brackets stay with that child; the
        /// trailing piece is always added, so input without dividers gives one piece.
        /// </summary>
        private static void CutString(string input, string divider, out string[] pieces)
        {
            var result = new List<string>();
            var depth = 0;
            var start = 0;
            for (int i = 0; i < input.Length; i++)
            {
                if (input[i] == '[')
                {
                    depth++;
                }
                else if (input[i] == ']')
                {
                    depth--;
                }
                else if (depth == 0 && string.CompareOrdinal(input, i, divider, 0, divider.Length) == 0)
                {
                    result.Add(input.Substring(start, i - start));
                    start = i + divider.Length;
                    // Steps past the rest of a multi-character divider.
                    i += divider.Length - 1;
                }
            }
            result.Add(input.Substring(start));
            pieces = result.ToArray();
        }
    }
}
