using System;
using System.Collections.Generic;
using NUnit.Framework;
using Telrotra.Utils.DefaultActions;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using Turtles.Tests.Flow;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Turtles.Tests.Game
{
    /// <summary>
    /// Shared by the tests of the app's shell around the games (legal pages, settings, credits,
    /// analytics, pause, audio, scenes, boot, debug tools): the shipped screens' GUIDs, the main
    /// flow started from its shipped prefab, and a record of the game's log.
    /// </summary>
    internal static class AppShellTestData
    {
        public const string PrivacyScreenGuid = "a32451c5db01441a96bb0a9c56ca717b";
        public const string SettingsScreenGuid = "916928be977b420997ea756d9c219d03";
        public const string CreditsScreenGuid = "4461b8c3b1a845a596a62cce3dc6ec77";
        public const string DebugLevelSelectGuid = "c8768b4431a24d7a8add2269adc22fd5";
        public const string DebugOptionsGuid = "4637af0f6f9e48929ee82b2eea18444b";

        /// <summary>
        /// The main stack from its shipped prefab, as LoadMainFlowLayerStackIfAbsentBehaviour
        /// starts it, running the given flow from its first state.
        /// </summary>
        public static FlowLayerStack StartMainFlow(StateMachineData flow)
        {
            var flowLayers = GlobalServiceLocator.Instance.Get<FlowLayerService>();
            Assert.That(flowLayers.TryStartMainFlow(Resources.Load<GameObject>("Flow/FlowLayerStack")), Is.True);
            flowLayers.Stack.StateMachine.StateMachineData = flow;
            Engine.Step();
            return flowLayers.Stack;
        }

        /// <summary>
        /// A SpawnScopedPrefabsAction showing the screens of these GUIDs.
        /// </summary>
        public static StateAction Spawn(params string[] guids)
        {
            return FlowTestData.Action<SpawnScopedPrefabsAction>("{\"prefabSets\":[],\"prefabs\":[\"" + string.Join("\",\"", guids) + "\"],\"platformOverrides\":[]}");
        }

        /// <summary>
        /// A FlowEventRule holding once the layer's dispatcher raises an event of type T.
        /// </summary>
        public static RuleTemplate OnLayerEvent<T>() where T : FlowEvent
        {
            return FlowTestData.Rule<FlowEventRule>("{\"eventType\":\"" + typeof(T).FullName + "\"}");
        }

        public static void Click(Component target)
        {
            ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        public static T Find<T>(string path) where T : Component
        {
            GameObject found = GameObject.Find(path);
            Assert.That(found, Is.Not.Null, path);
            return found.GetComponent<T>();
        }

        /// <summary>
        /// The messages the game logs while it is kept.
        /// </summary>
        public sealed class Log : IDisposable
        {
            public readonly List<string> Messages = new List<string>();

            public Log()
            {
                Application.logMessageReceived += Keep;
            }

            private void Keep(string condition, string stackTrace, LogType type)
            {
                Messages.Add(condition);
            }

            public void Dispose()
            {
                Application.logMessageReceived -= Keep;
            }
        }
    }
}
