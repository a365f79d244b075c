using System;
using System.Collections.Generic;
using Telrotra.Utils.DefaultActions;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Serialization;
using UnityEngine;

namespace Turtles.Tests.Flow
{
    /// <summary>
    /// Flow graphs are engine assets and are not written: a test builds the StateMachineData its
    /// job runs in as the asset holds it (serialized nodes, links and entry points, read back with
    /// JsonUtility), with actions and rules as templates.
    /// </summary>
    internal static class FlowTestData
    {
        /// <summary>
        /// The GUID database entry of the shipped popup screen Flow/Popups/GoOnlinePopup.
        /// </summary>
        public const string GoOnlinePopupGuid = "67fa8191911f44e9a9d9b262e471e692";

        /// <summary>
        /// StartStateMachineAction, but pushing the flow a test built rather than one loaded by
        /// GUID (flow graphs are not shipped).
        /// </summary>
        public class PushBuiltFlowAction : StartStateMachineBase
        {
            public static StateMachineData Flow;

            protected override StateMachineData GetStateMachineData()
            {
                return Flow;
            }

            protected override string GetCanvasGUID()
            {
                return null;
            }
        }

        [Serializable]
        private class AssetFields
        {
            public List<StateMachineData.SerializableNode> serializedNodes = new List<StateMachineData.SerializableNode>();
            public List<StateMachineData.SerializableLink> serializedLinks = new List<StateMachineData.SerializableLink>();
            public List<string> serializedEntrypoints = new List<string> { "<NULL>", "<DEFAULT>" };
            public bool blockInteraction = true;
        }

        public class Graph
        {
            private readonly string name;
            private readonly AssetFields fields = new AssetFields();

            public Graph(string name, bool blockInteraction)
            {
                this.name = name;
                fields.blockInteraction = blockInteraction;
            }

            /// <summary>
            /// The first state is the default entry point.
            /// </summary>
            public Graph State(string stateName, params StateAction[] actions)
            {
                return EntryState(stateName, null, actions);
            }

            /// <summary>
            /// A state that is also the entry point of that name.
            /// </summary>
            public Graph EntryState(string stateName, string entryPoint, params StateAction[] actions)
            {
                var data = new StateData { Name = stateName, Identifier = stateName + "-id" };
                if (fields.serializedNodes.Count == 0)
                {
                    data.Entrypoint = 1;
                }
                else if (entryPoint != null)
                {
                    fields.serializedEntrypoints.Add(entryPoint);
                    data.Entrypoint = fields.serializedEntrypoints.Count - 1;
                }
                foreach (StateAction action in actions)
                {
                    data.Actions.Add(SerializedClass<StateAction>.From<StateActionTemplate>(action));
                }
                fields.serializedNodes.Add(new StateMachineData.SerializableNode { NodeData = data, links = new List<int>() });
                return this;
            }

            /// <summary>
            /// Links are tried in the order they are added from a state.
            /// </summary>
            public Graph Link(string from, string to, params RuleTemplate[] rules)
            {
                int source = fields.serializedNodes.FindIndex(n => n.NodeData.Name == from);
                var data = new LinkData { Identifier = from + "->" + to, Rules = new List<RuleTemplate>(rules) };
                fields.serializedLinks.Add(new StateMachineData.SerializableLink
                {
                    LinkData = data,
                    sourceNode = source,
                    destinationNode = fields.serializedNodes.FindIndex(n => n.NodeData.Name == to)
                });
                fields.serializedNodes[source].links.Add(fields.serializedLinks.Count - 1);
                return this;
            }

            public StateMachineData Build()
            {
                var asset = ScriptableObject.CreateInstance<StateMachineData>();
                asset.name = name;
                JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(fields), asset);
                return asset;
            }
        }

        public static Graph Flow(string name, bool blockInteraction = true)
        {
            return new Graph(name, blockInteraction);
        }

        public static RuleTemplate Rule(Rule rule)
        {
            return SerializedClass<Rule>.From<RuleTemplate>(rule);
        }

        /// <summary>
        /// A rule in its serialized form, for rules whose fields only the serializer sets.
        /// </summary>
        public static RuleTemplate Rule<T>(string fieldsJson) where T : Rule
        {
            return JsonUtility.FromJson<RuleTemplate>(Template(typeof(T), fieldsJson));
        }

        /// <summary>
        /// A FlowEventRule that holds once an event of type T is raised on GlobalEvents.
        /// </summary>
        public static RuleTemplate OnGlobalEvent<T>()
        {
            return Rule<Telrotra.Utils.Flow.FlowEventRule>("{\"eventType\":\"" + typeof(T).FullName + "\",\"globalEvent\":true}");
        }

        /// <summary>
        /// The popup layer: its screen, with a close button, until the button's CloseEvent.
        /// </summary>
        public static StateMachineData PopupFlow(string name)
        {
            return Flow(name)
                .State("Shown", Action<SpawnScopedPrefabsAction>("{\"prefabSets\":[],\"prefabs\":[\"" + GoOnlinePopupGuid + "\"],\"platformOverrides\":[]}"))
                .State("Closing", new CloseLayerAction())
                .Link("Shown", "Closing", Rule<Telrotra.Utils.Flow.FlowEventRule>("{\"eventType\":\"Telrotra.Utils.Flow.CloseEvent\"}"))
                .Build();
        }

        public static StateAction Action<T>(string fieldsJson) where T : StateAction
        {
            return JsonUtility.FromJson<StateActionTemplate>(Template(typeof(T), fieldsJson)).Instantiate();
        }

        private static string Template(Type type, string fieldsJson)
        {
            return JsonUtility.ToJson(new TemplateFields { type = type.FullName, identifier = Guid.NewGuid().ToString("N"), data = fieldsJson });
        }

        [Serializable]
        private class TemplateFields
        {
            public string type;
            public string identifier;
            public string data;
        }
    }
}
