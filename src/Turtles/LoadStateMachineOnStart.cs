/*
 * Holds, per StateDefenition, a flow layer tree written in the text form that
 * FlowLayerStackSerialization produces and parses.
 */
using System.Collections.Generic;
using Telrotra.Utils.Flow;
using Telrotra.Utils.SceneLoading;
using UnityEngine;

namespace Turtles
{
    public class LoadStateMachineOnStart : MonoBehaviour
    {
        [SerializeField] SnackPartyLevelConfiguration levelToLoad;
        
        [SerializeField] StateDefenition stateToActivate;
        static bool starting;
        
        readonly Dictionary<StateDefenition, string> deserializedFlowStates;
        FlowLayerStack flowLayerStack;
        Telrotra.Utils.Services.CoroutineService coroutineService;
        SceneLoadService sceneLoadService;
        
        public enum StateDefenition
        {
            SnackParty,
            Hangout
        }

        public LoadStateMachineOnStart()
        {
            // Each entry nests layers as name:stateId[children], and the innermost layer has empty
            // brackets, so it has no child layers. The SnackParty tree is three layers deep and
            // the Hangout tree two.
            deserializedFlowStates = new Dictionary<StateDefenition, string>
            {
                {
                    StateDefenition.SnackParty,
                    "CoreFlow:13628d5c-a71b-4df7-9816-a0b58a792d4a[ChallengesFlow:0889f2ca-9629-4bcc-a28b-daccb13b7fe4[SnackPartyFlow:7388e571-c015-4dc1-8155-1632db3e998c[]]]"
                },
                {
                    StateDefenition.Hangout,
                    "CoreFlow:280d8879-b5f4-464b-83c2-d060dbb27e14[HangoutFlow:dd3714b2-02a1-4072-866a-a48fb5e4a386[]]"
                },
            };
        }
    }
}
